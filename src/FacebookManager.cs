using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// The Facebook side of the player: the SDK, the player's name, picture and friends, pictures and
/// names of others, and app requests.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	const string GRAPH_URL = "https://graph.facebook.com";

	public static FacebookManager instance;
	/// <summary>
	/// True once the player has a Facebook session.
	/// </summary>
	public static bool isInitialized;
	public static event Action<Texture2D> OnLocalPlayerPicLoadedEvent;

	[NonSerialized] public Texture2D profilePic;
	public string facebookName;

	void Awake()
	{
		if (SingleManager.Keep(ref instance, this))
		{
			FB.Init();
		}
	}

	public void OnLoggedIn()
	{
		isInitialized = true;
		FB.API("/me?fields=id,name", HttpMethod.GET, (result) =>
		{
			Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out facebookName);
		});

		StartCoroutine(LoadImage(GRAPH_URL + "/me/picture?width=100&height=100", (texture) =>
		{
			profilePic = texture;
			if (OnLocalPlayerPicLoadedEvent != null) OnLocalPlayerPicLoadedEvent(texture);
		}));

		FB.API("/me/friends", HttpMethod.GET, (result) =>
		{
			List<object> friends;
			if (!Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "data", out friends)) return;
			List<string> ids = new List<string>();
			foreach (object friend in friends)
			{
				ids.Add((string)((IDictionary<string, object>)friend)["id"]);
			}
			PlayFabManager.instance.FetchFacebookFriends(ids);
		});
	}

	/// <summary>
	/// Fetches a picture from the Graph API; the callback runs only when one arrives.
	/// </summary>
	public IEnumerator LoadImage(string url, Action<Texture2D> callback)
	{
		IGraphResult reply = null;
		FB.API(url.Replace(GRAPH_URL, ""), HttpMethod.GET, (result) => reply = result);
		while (reply == null)
		{
			yield return null;
		}
		if (reply.Texture != null)
		{
			callback(reply.Texture);
		}
		else
		{
			Debug.LogError("LoadImage failed : " + reply.Error);
		}
	}

	public void GetUserNameFromID(string facebookID, FacebookDelegate<IGraphResult> callback)
	{
		FB.API("/" + facebookID + "?fields=name", HttpMethod.GET, callback);
	}

	public void InviteToPlayGames()
	{
		FB.AppRequest("Come and play Poker with me!", null, null, null, null, "", "Play Poker", (result) =>
		{
			Debug.Log(string.IsNullOrEmpty(result.Error) ? "Invite sent : " + result.RequestID : "Invite failed : " + result.Error);
		});
	}
}
