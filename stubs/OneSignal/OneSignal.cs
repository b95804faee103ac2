// Stand-in for the OneSignal push service: the device's push id, and posted notifications kept in sentNotifications
// for the host to read.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	/// <summary>Answers on the next engine frame with this device's push id.</summary>
	public static void IdsAvailable(IdsAvailableCallback callback)
	{
		Engine.Later(() => callback("push-" + SystemInfo.deviceUniqueIdentifier, "token-" + SystemInfo.deviceUniqueIdentifier));
	}

	public static readonly List<Dictionary<string, object>> sentNotifications = new List<Dictionary<string, object>>();

	/// <summary>Needs "include_player_ids" with at least one id; replies on the next engine frame.</summary>
	public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
	{
		Engine.Later(() =>
		{
			var ids = data.ContainsKey("include_player_ids") ? data["include_player_ids"] as List<string> : null;
			if (ids == null || ids.Count == 0 || Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (onFailure != null) onFailure(new Dictionary<string, object> { { "errors", "no recipients or no network" } });
				return;
			}
			sentNotifications.Add(data);
			if (onSuccess != null) onSuccess(new Dictionary<string, object> { { "id", "notification-" + sentNotifications.Count }, { "recipients", ids.Count } });
		});
	}
}
