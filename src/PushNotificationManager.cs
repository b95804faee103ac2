using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Push notifications through OneSignal.
/// </summary>
public class PushNotificationManager : MonoBehaviour
{
	public static PushNotificationManager instance;

	void Awake()
	{
		SingleManager.Keep(ref instance, this);
	}

	/// <summary>
	/// Sends one friend an invite that carries the room to join.
	/// </summary>
	public void SendJoinRoomInvite(string oneSignalPushID, string message, string roomName)
	{
		Dictionary<string, object> notification = new Dictionary<string, object>();
		notification["contents"] = new Dictionary<string, string> { { "en", message } };
		notification["include_player_ids"] = new List<string> { oneSignalPushID };
		notification["data"] = new Dictionary<string, string> { { "roomName", roomName } };

		OneSignal.PostNotification(notification,
			(response) => Debug.Log("Join room invite sent to " + oneSignalPushID),
			(response) => Debug.LogError("Join room invite failed : " + response["errors"]));
	}
}
