/*
 * Logs the player in to PlayFab, either with the device's unique id as a custom id or with a
 * Facebook access token, then loads the account's details and stored data. Both kinds of login
 * meet in OnLoggedIn, which records the login in PreferenceManager, requests account info,
 * publishes the OneSignal push id and starts the title-data-then-player-data chain. Results land
 * in the instance's titleData and userData dictionaries and in the playerXP, totalSpins and
 * usedSpins fields, which other code reads through the singleton instance. Login failures reach
 * OnLoginFail; failures of later requests are only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The player's PlayFab session: login (guest by device id, or Facebook), account info, title
/// data, player data and server time. Each step raises its static event for the screens.
/// </summary>
public class PlayFabManager : MonoBehaviour
{
	/// <summary>
	/// Set through SingleManager.Keep in Awake; a copy brought by a later scene destroys its own
	/// object, so this keeps pointing at the first manager.
	/// </summary>
	public static PlayFabManager instance;

	public static event Action<string> OnLoginFail;
	/// <summary>
	/// Raised only when the GetAccountInfo reply arrives, so LoggedInUserInfo is already set when
	/// listeners run.
	/// </summary>
	public static event Action<string, LoginType> OnLoginSuccess;
	public static event Action<DateTime> OnFetchedServerTimeEvent;
	public static event Action OnFetchedTitleDataEvent;
	public static event Action OnFetchedPlayerDataEvent;

	public static UserAccountInfo LoggedInUserInfo;
	public static bool isLoggedInAsGuest;

	/// <summary>
	/// Set to true only when the title data reply has been stored, at the same point as totalSpins.
	/// </summary>
	[NonSerialized] public bool fetchedTitleData;
	[NonSerialized] public Dictionary<string, string> titleData = new Dictionary<string, string>();
	/// <summary>
	/// Replaced as a whole by each GetUserData reply; UpdateUseData also writes into it, so reads
	/// see a saved value before PlayFab confirms it.
	/// </summary>
	[NonSerialized] public Dictionary<string, UserDataRecord> userData = new Dictionary<string, UserDataRecord>();
	/// <summary>
	/// Facebook friends who play: Facebook ID to PlayFab ID.
	/// </summary>
	[NonSerialized] public Dictionary<string, string> facebookFriendsData = new Dictionary<string, string>();

	public int playerXP;
	public int totalSpins;
	public int usedSpins;

	void Awake()
	{
		SingleManager.Keep(ref instance, this);
	}

	public void LoginAsGuest()
	{
		// With CreateAccount, the first login on a device creates the account and later logins
		// with the same device id reach that same account.
		LoginWithCustomIDRequest request = new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true };
		PlayFabClientAPI.LoginWithCustomID(request, (result) => OnLoggedIn(LoginType.Guest), OnLoginError);
	}

	public void LoginToFacebook()
	{
		// The silent re-login can run before the SDK has finished initialising.
		if (!FB.IsInitialized)
		{
			// Init calls this method again when it completes, so the login carries on without the
			// caller retrying.
			FB.Init(LoginToFacebook);
			return;
		}

		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, (result) =>
		{
			// A missing token covers both a cancelled dialog and an SDK error; the message is
			// chosen by Cancelled and goes down the same failure path as a PlayFab error.
			if (result.AccessToken == null)
			{
				OnLoginError(new PlayFabError { ErrorMessage = result.Cancelled ? "Facebook login cancelled" : result.Error });
				return;
			}
			LoginWithFacebookRequest request = new LoginWithFacebookRequest { AccessToken = result.AccessToken.TokenString, CreateAccount = true };
			PlayFabClientAPI.LoginWithFacebook(request, (loginResult) => OnLoggedIn(LoginType.Facebook), OnLoginError);
		});
	}

	void OnLoggedIn(LoginType type)
	{
		Debug.Log("Logged in to PlayFab as " + type);
		isLoggedInAsGuest = type == LoginType.Guest;
		PreferenceManager.isLoggedIn = true;
		PreferenceManager.loginType = type.ToString();

		// This request runs alongside the steps below, which do not wait for it, so the chip and
		// title data replies may arrive before OnLoginSuccess fires.
		PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), (result) =>
		{
			LoggedInUserInfo = result.AccountInfo;
			if (type == LoginType.Facebook)
			{
				// Only Facebook logins notify FacebookManager, and this happens before
				// OnLoginSuccess is raised.
				FacebookManager.instance.OnLoggedIn();
			}
			if (OnLoginSuccess != null) OnLoginSuccess("Logged in", type);
		}, OnError);

		// Friends read this id to send the player join-room invites.
		OneSignal.IdsAvailable((pushID, pushToken) => UpdateUseData("oneSignalPushID", pushID, UserDataPermission.Public));
		CurrencyManager.instance.FetchTotalChips();
		FetchTitleData();
	}

	void OnLoginError(PlayFabError error)
	{
		Debug.LogError("Login failed : " + error.ErrorMessage);
		if (OnLoginFail != null) OnLoginFail(error.ErrorMessage);
	}

	void OnError(PlayFabError error)
	{
		Debug.LogError("PlayFab : " + error.ErrorMessage);
	}

	/// <summary>
	/// Title data first, then player data, so the level can be worked out from both.
	/// </summary>
	void FetchTitleData()
	{
		PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), (result) =>
		{
			titleData = result.Data;
			totalSpins = Game.GetTitleDataValue("totalSpins");
			fetchedTitleData = true;
			if (OnFetchedTitleDataEvent != null) OnFetchedTitleDataEvent();
			// Player data is requested only after title data has arrived, so a failed title data
			// request also leaves player data unfetched.
			FetchPlayerData();
		}, OnError);
	}

	void FetchPlayerData()
	{
		PlayFabClientAPI.GetUserData(new GetUserDataRequest(), (result) =>
		{
			userData = result.Data;
			// An unsaved key gives an empty record whose Value is null, so TryParse fails and
			// leaves playerXP at 0; usedSpins below works the same way.
			int.TryParse(GetUserDataValue("playerXP").Value, out playerXP);
			int.TryParse(GetUserDataValue("usedSpins").Value, out usedSpins);
			if (OnFetchedPlayerDataEvent != null) OnFetchedPlayerDataEvent();
			Game.GetLevelData(playerXP);
		}, OnError);
	}

	/// <summary>
	/// A key the player has never saved gives an empty record.
	/// </summary>
	public UserDataRecord GetUserDataValue(string key)
	{
		UserDataRecord record;
		// Gives a new record rather than null, so callers can read Value without a null check; the
		// record is not added to userData.
		return userData.TryGetValue(key, out record) ? record : new UserDataRecord();
	}

	public void UpdateUseData(string key, string value)
	{
		UpdateUseData(key, value, UserDataPermission.Private);
	}

	public void UpdateUseData(string key, string value, UserDataPermission permission)
	{
		// The local copy changes before the request is sent and stays changed whatever PlayFab
		// answers.
		userData[key] = new UserDataRecord { Value = value, Permission = permission };
		UpdateUserDataRequest request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { key, value } }, Permission = permission };
		PlayFabClientAPI.UpdateUserData(request, (result) => Debug.Log("Saved user data " + key), OnError);
	}

	public void GetServerTime()
	{
		PlayFabClientAPI.GetTime(new GetTimeRequest(), (result) =>
		{
			// The time is neither returned nor stored; it reaches callers only through
			// OnFetchedServerTimeEvent.
			if (OnFetchedServerTimeEvent != null) OnFetchedServerTimeEvent(result.Time);
		}, OnError);
	}

	/// <summary>
	/// Asks PlayFab which of these Facebook friends play; they fill facebookFriendsData.
	/// </summary>
	public void FetchFacebookFriends(List<string> facebookIDs)
	{
		GetPlayFabIDsFromFacebookIDsRequest request = new GetPlayFabIDsFromFacebookIDsRequest { FacebookIDs = facebookIDs };
		PlayFabClientAPI.GetPlayFabIDsFromFacebookIDs(request, (result) =>
		{
			foreach (FacebookPlayFabIdPair pair in result.Data)
			{
				// Facebook ids with no PlayFab account come back with an empty PlayFabId and are
				// skipped; entries are added or overwritten but never removed, so repeated calls
				// accumulate.
				if (!string.IsNullOrEmpty(pair.PlayFabId)) facebookFriendsData[pair.FacebookId] = pair.PlayFabId;
			}
		}, OnError);
	}

	public void LoadGame(GameModes mode)
	{
		// The mode is stored before the load so that it is already set when the game scene starts.
		Game.selecetdGameMode = mode;
		SceneManager.LoadScene("GameScene");
	}
}
