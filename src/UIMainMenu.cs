/*
 * Runs the main menu screen. It reacts to login, server data and currency events to keep the
 * chips, level, profile picture and buy-in labels current, and it turns button presses into game
 * launches, panel toggles and login requests. Handlers are added to static events in OnEnable and
 * removed in OnDisable. After player data arrives it reads the stored last spin time and requests
 * server time, and the server time event then runs the daily slots check. That check sets the
 * slots button text and decides whether the slots panel may open. Each Play method uses the saved
 * minimum buy-in for its mode and opens the store when chips do not exceed it; otherwise it passes
 * the mode to PlayFabManager.LoadGame.
 */
using UnityEngine;
using System;

public class UIMainMenu : MonoBehaviour {

	public UIHoldemBuyIn				holdemBuyInPanel;
	public UISitAndGoBuyIn				sitAndGoBuyInPanel;
	public UIShootOutBuyIn				shootOutBuyInPanel;
	public UIStore						storePanel;
	public UISettings					settingsPanel;
	public GameObject					loginPanel;
	public GameObject					slotsPanel;

	public UILabel						holdemBuyInAmoutLabel;
	public UILabel						sitAndGoBuyInAmoutLabel;
	public UILabel						shootOutBuyInAmoutLabel;
	public UILabel						shootOutRoundLabel;
	public UILabel						slotsButtonText;
	public UI2DSprite					totalChipsSprite;
	public UILabel						totalChipsLabel;

	/// <summary>
	/// Set only by CheckIfslotsGameIsAvailable and read by ShowSlotsPanel; it stays false until the
	/// first check runs.
	/// </summary>
	[HideInInspector]
	public bool							canUseSlots;
	[HideInInspector]
	public string						lastSpinTime;

	DateTime currentServerTime;

	public UITexture					profileTexture;
	public UISlider						profileLevelSlider;
	public UILabel						profileLevelLabel;

	/// <summary>
	/// The events are static, so each handler added here is removed in OnDisable to stop callbacks
	/// reaching this menu while it is inactive or destroyed.
	/// </summary>
	void OnEnable()
	{
		PlayFabManager.OnLoginFail += HandleOnLoginFail; ;
		PlayFabManager.OnLoginSuccess += HandleOnLoginSuccess;
		PlayFabManager.OnFetchedServerTimeEvent += OnFetchedServerTime;
		PlayFabManager.OnFetchedTitleDataEvent  += OnFetchedTitleData;
		PlayFabManager.OnFetchedPlayerDataEvent += OnFetchedPlayerData;

		UIHoldemBuyIn.OnClosedHoldemBuyInPanelEvent += OnClosedHoldemBuyInPanel;
		UISitAndGoBuyIn.OnClosedSitAndGoBuyInPanelEvent += OnClosedSitAndGoPanel;
		UIShootOutBuyIn.OnClosedShootOutBuyInPanelEvent += OnClosedShootOutBuyInPanel;

		CurrencyManager.OnPlayerTotalChipsUpdatedEvent += OnPlayerTotalChipsUpdated;
		Game.OnPlayerXPUpdatedEvent += OnPlayerXPUpdated;

		FacebookManager.OnLocalPlayerPicLoadedEvent += OnLocalPlayerPicLoaded;
	}

	void OnDisable()
	{
		PlayFabManager.OnLoginFail -= HandleOnLoginFail; ;
		PlayFabManager.OnLoginSuccess -= HandleOnLoginSuccess;
		PlayFabManager.OnFetchedServerTimeEvent -= OnFetchedServerTime;
		PlayFabManager.OnFetchedTitleDataEvent  -= OnFetchedTitleData;
		PlayFabManager.OnFetchedPlayerDataEvent -= OnFetchedPlayerData;

		UIHoldemBuyIn.OnClosedHoldemBuyInPanelEvent -= OnClosedHoldemBuyInPanel;
		UISitAndGoBuyIn.OnClosedSitAndGoBuyInPanelEvent -= OnClosedSitAndGoPanel;
		UIShootOutBuyIn.OnClosedShootOutBuyInPanelEvent -= OnClosedShootOutBuyInPanel;

		CurrencyManager.OnPlayerTotalChipsUpdatedEvent -= OnPlayerTotalChipsUpdated;
		Game.OnPlayerXPUpdatedEvent -= OnPlayerXPUpdated;

		FacebookManager.OnLocalPlayerPicLoadedEvent -= OnLocalPlayerPicLoaded;
	}

	void OnLocalPlayerPicLoaded( Texture2D profilePic )
	{
		profileTexture.mainTexture = profilePic;
	}

	void OnPlayerXPUpdated( int level, float normalizedXP )
	{
		profileLevelSlider.value = normalizedXP;
		profileLevelLabel.text = level.ToString();
		
	}

	void OnPlayerTotalChipsUpdated( int amount )
	{
		totalChipsLabel.text = "$"+amount;
		// The backing sprite is sized from the label plus 70, so it grows with the digits; for
		// example, a label 100 wide gives a sprite 170 wide.
		totalChipsSprite.width = totalChipsLabel.width + 70;
	}

	/// <summary>
	/// First step of the slots chain: read the last spin time, then ask for server time;
	/// OnFetchedServerTime finishes by running CheckIfslotsGameIsAvailable.
	/// </summary>
	void OnFetchedPlayerData()
	{	
		lastSpinTime = PlayFabManager.instance.GetUserDataValue("lastSpinTime").Value;
		Debug.Log("OnFetchedPlayerData "+ lastSpinTime);
		
		PlayFabManager.instance.GetServerTime();
	}

	void OnFetchedTitleData()
	{
		// The three round buy-ins come from title data, and the shoot-out win count picks which
		// one becomes the selected buy-in.
		int firstRoundBuyinAmount  = Game.GetTitleDataValue ("shootOutFirstRoundBuyInAmount");
		int secondRoundBuyinAmount = Game.GetTitleDataValue ("shootOutSecondRoundBuyInAmount");
		int thirdRoundBuyinAmount  = Game.GetTitleDataValue ("shootOutThirdRoundBuyInAmount");

		int curShootOutRound = PreferenceManager.shootOutWinCount;
		// Only win counts 0, 1 and 2 are handled; any other count leaves the previous selected
		// buy-in in place.
		switch(curShootOutRound)
		{
		case 0:
			PreferenceManager.shootOutSelectedMinBuyin = firstRoundBuyinAmount;
			break;
		case 1:
			PreferenceManager.shootOutSelectedMinBuyin = secondRoundBuyinAmount;
			break;
		case 2:
			PreferenceManager.shootOutSelectedMinBuyin =thirdRoundBuyinAmount;
			break;
		}

		shootOutBuyInAmoutLabel.text = "$" + PreferenceManager.shootOutSelectedMinBuyin.ToString();

		// Each round's first prize is three times its buy-in; for example, a buy-in of 500 gives
		// 500 + 1000 = 1500.
		Game.shootOutFirstRoundFirstPrice  = firstRoundBuyinAmount  + firstRoundBuyinAmount  * 2;
		Game.shootOutSecondRoundFirstPrice = secondRoundBuyinAmount + secondRoundBuyinAmount * 2;
		Game.shootOutThirdRoundFirstPrice  = thirdRoundBuyinAmount  + thirdRoundBuyinAmount  * 2;
		Game.slotsBaseRewardAmount = Game.GetTitleDataValue("slotsBaseScore");
	}

	void OnFetchedServerTime(DateTime serverTime)
	{	
		currentServerTime = serverTime;
		Debug.Log("OnFetchedServerTime ");
		CheckIfslotsGameIsAvailable();
	}

	void HandleOnLoginSuccess (string message, LoginType type)
	{
		// The login panel is hidden for every login type, but only Facebook logins copy the
		// already loaded profile picture.
		loginPanel.SetActive(false);
		if(type == LoginType.Facebook)
		{	
			profileTexture.mainTexture = FacebookManager.instance.profilePic;
		}
		else if(type == LoginType.Guest)
		{
		}
	}

	void LogginSuccessDialogCallback(bool response)
	{
		
	}

	void HandleOnLoginFail(string message)
	{
		// A failed login brings the login panel back so the player can choose a login type again.
		loginPanel.SetActive(true);
	}

	// Use this for initialization
	void Awake () 
	{
		// Buy-in panels start hidden; the Customize methods open them.
		holdemBuyInPanel.gameObject.SetActive(false);
		sitAndGoBuyInPanel.gameObject.SetActive(false);
		shootOutBuyInPanel.gameObject.SetActive(false);

		settingsPanel.ClosePanel();

		// Labels show the saved buy-ins before any title data arrives; the shoot-out label is
		// filled later by OnFetchedTitleData.
		holdemBuyInAmoutLabel.text  = "$" + PreferenceManager.holdemSelectedMinBuyin.ToString();
		sitAndGoBuyInAmoutLabel.text = "$" + PreferenceManager.sitAndGoSelectedMinBuyin.ToString();

		// Keeps the device screen from dimming while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Start()
	{
		// The level display is only refreshed here for a positive XP; zero XP leaves it until an
		// XP event arrives.
		if(PlayFabManager.instance.playerXP > 0)
		{
			Game.GetLevelData(PlayFabManager.instance.playerXP);
		}
		
		if(FacebookManager.instance.profilePic != null)
		{
			profileTexture.mainTexture = FacebookManager.instance.profilePic;
		}
		Debug.Log("Is Logged in Already ? "+PreferenceManager.isLoggedIn);
		// With no saved login the login panel is shown. With one saved, a missing session starts
		// an automatic login of the saved type, and an existing session goes straight to reading
		// the spin time and requesting server time, as OnFetchedPlayerData does.
		if(!PreferenceManager.isLoggedIn)
		{
			loginPanel.SetActive(true);
		}	
		else
		{			
			if(PlayFabManager.LoggedInUserInfo == null)
			{
				loginPanel.SetActive(false);
				// Saved login types other than Facebook and Guest start no login and leave the
				// login panel hidden.
				if(Game.GetLoginTypeFromString(PreferenceManager.loginType) == LoginType.Facebook)
				{
					LoginToFacebook();
				}
				else if(Game.GetLoginTypeFromString(PreferenceManager.loginType) == LoginType.Guest)
				{
					LoginAsGuest();
				}
			}
			else
			{
				Debug.Log("Already logged in ");
				lastSpinTime = PlayFabManager.instance.GetUserDataValue("lastSpinTime").Value;
				PlayFabManager.instance.GetServerTime();
			}
		}
		
		int curShootOutRound = PreferenceManager.shootOutWinCount;
		Debug.Log("Main Menu Start : curShootOutRound " + curShootOutRound);
		// Win counts outside 0 to 2 leave the round label as it was set in the scene.
		switch(curShootOutRound)
		{
		case 0:
			shootOutRoundLabel.text ="R1 ENTRY";
			break;
		case 1:			
			shootOutRoundLabel.text ="R2 ENTRY";
			break;
		case 2:
			shootOutRoundLabel.text ="R3 ENTRY";
			break;
		}
		// Applies chips and title data that are already loaded, which the events would otherwise
		// only deliver on their next change.
		if(CurrencyManager.instance.totalPlayerChips > 0)
		{
			OnPlayerTotalChipsUpdated(CurrencyManager.instance.totalPlayerChips);
		}

		if(PlayFabManager.instance.fetchedTitleData)
		{
			OnFetchedTitleData();
		}
	}

	void Update()
	{
		// GetKeyUp is true for one frame per release, so each press opens one dialog; on Android
		// the back button maps to Escape.
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			DialogBox.Show("Alert","Are you sure you want to quit ?", "Yes", "No",new Dialog.Callback(QuitDialogCallBack));
		}
	}

	void QuitDialogCallBack(bool yes)
	{
		if (yes) 
		{
			Application.Quit();
		}
	}

	public void PlayHoldemPoker()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		// The small blind is set from title data and the panel is initialised before the chip
		// check, so both happen even when the store opens instead.
		Game.smallBlindAmount = Game.GetTitleDataValue("holdemSmallBlindAmount");
		holdemBuyInPanel.Init();

		Debug.Log("CurrencyManager.instance.totalPlayerChips : " + CurrencyManager.instance.totalPlayerChips + " PreferenceManager.holdemSelectedMinBuyin : "  +PreferenceManager.holdemSelectedMinBuyin);

		// The player needs strictly more chips than the buy-in; for example, 1000 chips against a
		// 1000 buy-in opens the store.
		if(CurrencyManager.instance.totalPlayerChips <= PreferenceManager.holdemSelectedMinBuyin)
		{
			ShowStorePanel();
			return;
		}
		// Only the buy-in is staked for the game, not the whole chip total.
		Game.playerChipsForGame = PreferenceManager.holdemSelectedMinBuyin;
		PlayFabManager.instance.LoadGame(GameModes.Holdem);

		AnalyticsManager.instance.LogEvent(GameEvents.PlayGameMode, "mode", GameModes.Holdem);
	}

	public void PlaySitAndGo()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		Game.smallBlindAmount = Game.GetTitleDataValue("sitAndGoSmallBlindAmount");
		sitAndGoBuyInPanel.Init();

		if(CurrencyManager.instance.totalPlayerChips <= PreferenceManager.sitAndGoSelectedMinBuyin)
		{
			ShowStorePanel();
			return;
		}
		Game.playerChipsForGame = PreferenceManager.sitAndGoSelectedMinBuyin;
		PlayFabManager.instance.LoadGame(GameModes.SitAndGo);
		AnalyticsManager.instance.LogEvent(GameEvents.PlayGameMode, "mode", GameModes.SitAndGo);
	}

	public void PlayShootOut()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		Game.smallBlindAmount = Game.GetTitleDataValue("shootOutSmallBlindAmount");
		shootOutBuyInPanel.Init();

		if(CurrencyManager.instance.totalPlayerChips <= PreferenceManager.shootOutSelectedMinBuyin)
		{
			ShowStorePanel();
			return;
		}

		Game.playerChipsForGame = PreferenceManager.shootOutSelectedMinBuyin;
		PlayFabManager.instance.LoadGame(GameModes.ShootOut);
		AnalyticsManager.instance.LogEvent(GameEvents.PlayGameMode, "mode", GameModes.ShootOut);
	}

	public void CustomizeHoldemPoker()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		holdemBuyInPanel.gameObject.SetActive(true);
	}

	public void CustomizeSitAndGo()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		
		sitAndGoBuyInPanel.gameObject.SetActive(true);
	}

	public void CustomizeShootOut()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		
		shootOutBuyInPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Refreshes the label from the saved buy-in. closeAndPlay reruns PlayHoldemPoker with its chip
	/// check, and openStore then opens the store as well, even after a launch.
	/// </summary>
	public void OnClosedHoldemBuyInPanel(bool closeAndPlay, bool openStore)
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		holdemBuyInAmoutLabel.text  = "$" + PreferenceManager.holdemSelectedMinBuyin.ToString();

		if(closeAndPlay)
		{
			PlayHoldemPoker();
		}

		if(openStore)
		{
			ShowStorePanel();
		}
	}

	/// <summary>
	/// Same flow as the hold'em panel close, using the sit-and-go buy-in and PlaySitAndGo.
	/// </summary>
	public void OnClosedSitAndGoPanel(bool closeAndPlay, bool openStore)
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		sitAndGoBuyInAmoutLabel.text = "$" + PreferenceManager.sitAndGoSelectedMinBuyin.ToString();

		if(closeAndPlay)
		{
			PlaySitAndGo();
		}

		if(openStore)
		{
			ShowStorePanel();
		}
	}

	/// <summary>
	/// Same flow as the hold'em panel close, using the shoot-out buy-in and PlayShootOut.
	/// </summary>
	public void OnClosedShootOutBuyInPanel(bool closeAndPlay, bool openStore)
	{
		SoundManager.instance.PlaySound(AudioClips.Click);

		shootOutBuyInAmoutLabel.text  = "$" + PreferenceManager.shootOutSelectedMinBuyin.ToString();

		if(closeAndPlay)
		{
			PlayShootOut();
		}
		
		if(openStore)
		{
			ShowStorePanel();
		}
	}

	public void CloseStorePanel()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		storePanel.gameObject.SetActive(false);
	}

	public void LoginToFacebook()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		PlayFabManager.instance.LoginToFacebook();
	}

	public void LoginAsGuest()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		PlayFabManager.instance.LoginAsGuest();
	}

	/// <summary>
	/// Decides daily slot availability from the stored last spin time and the spin counts held by
	/// PlayFabManager, then sets the button text to match.
	/// </summary>
	public void CheckIfslotsGameIsAvailable()
	{
		Debug.Log("CheckIfslotsGameIsAvailable");
		if(string.IsNullOrEmpty(lastSpinTime ))
		{
			Debug.Log("CheckIfslotsGameIsAvailable - lastSpinTime is empty");
			canUseSlots = true;
		}
		else
		{
			Debug.Log("CheckIfslotsGameIsAvailable - lastSpinTime is not empty");
			// Convert.ToDateTime parses with the current culture and throws on a string it cannot
			// read.
			DateTime lSpinTime = Convert.ToDateTime(lastSpinTime);
			DateTime now 	   = DateTime.Now;

			// Only calendar dates are compared, so a spin at 23:50 followed by a check at 00:10
			// the next day gives span.Days of 1.
			TimeSpan span = now.Date - lSpinTime.Date ;

			Debug.Log("now.Date  : " + now.Date  +" lSpinTime.Date : " +lSpinTime.Date +"  span.Days " + span.Days);

			// A new day zeroes the used spin count locally and saves it as private user data
			// before the count is compared.
			if(span.Days > 0)
			{
				Debug.Log("CheckIfslotsGameIsAvailable - Cur Date is larger then last spin date resetting used spins");
				PlayFabManager.instance.usedSpins = 0;
				PlayFabManager.instance.UpdateUseData("usedSpins", PlayFabManager.instance.usedSpins.ToString(),PlayFab.ClientModels.UserDataPermission.Private);
			}
			Debug.Log("usedSpins  : " + PlayFabManager.instance.usedSpins +" totalSpins : " +PlayFabManager.instance.totalSpins);
			
			// Spins remain while usedSpins is below totalSpins; for example, 1 used of 1 total
			// blocks slots until the date changes.
			if(PlayFabManager.instance.usedSpins >= PlayFabManager.instance.totalSpins)
			{
				canUseSlots = false;
			}
			else
			{
				canUseSlots = true;
			}
		}

		if(canUseSlots)
		{
			slotsButtonText.text = "Spin is Ready";
		}
		else
		{
			slotsButtonText.text = "Come back tomorrow";
		}
		Debug.Log("CheckIfslotsGameIsAvailable canUseSlots ?  : " + canUseSlots + " PlayFabManager.instance.usedSpins " + PlayFabManager.instance.usedSpins + " PlayFabManager.instance.totalSpins : " +PlayFabManager.instance.totalSpins);
	}

	public void ShowSlotsPanel()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		
		// Relies on canUseSlots from the last check; until a check runs it is false, so the button
		// only shakes.
		if(canUseSlots)
		{
			AnalyticsManager.instance.LogEvent(GameEvents.OpenDailyReward);
			slotsPanel.SetActive(true);
		}
		else
		{
			slotsButtonText.text = "Come back tomorrow";
			ShakeSlotsButton();
		}
	}

	public void ShowStorePanel()
	{
		AnalyticsManager.instance.LogEvent(GameEvents.OpenStore);
		SoundManager.instance.PlaySound(AudioClips.Click);
		storePanel.gameObject.SetActive(true);
	}

	public void ShowSettingsPanel()
	{
		SoundManager.instance.PlaySound(AudioClips.Click);
		
		settingsPanel.ShowPanel();
	}

	void ShakeSlotsButton()
	{

		// Shakes the button text by 0.01 on each axis for one second.
		iTween.ShakePosition(slotsButtonText.gameObject, new Vector3(0.01f, 0.01f, 0.01f), 1);
	}

	public void InviteFriendsToGame()
	{
		AnalyticsManager.instance.LogEvent(GameEvents.InviteFrindsFromMainMenu);
		SoundManager.instance.PlaySound(AudioClips.Click);
		FacebookManager.instance.InviteToPlayGames();
	}
}
