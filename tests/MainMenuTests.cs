/*
 * Drives the main menu through the test engine: guest and Facebook logins and their failure paths,
 * the silent login on the next start, the title data, chips and level shown after login, the
 * buy-in panels for each game mode, the daily lucky spin and the quit dialog. Most tests start
 * from TestGame.Start or TestGame.Guest, act through the menu, then call Engine.Run so that server
 * replies and timed work finish before the asserts. Event listeners are removed after each run so
 * later tests see no stale handlers.
 */
using System;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void GuestLoginHidesThePanelAndSavesTheLogin()
	{
		TestGame.Start();
		LoginType seen = LoginType.None;
		// Records which login type the success event reports.
		Action<string, LoginType> listener = (m, t) => seen = t;
		PlayFabManager.OnLoginSuccess += listener;
		Assert.True(TestGame.Menu.loginPanel.activeSelf);

		TestGame.Menu.LoginAsGuest();
		// One second of engine time lets the server reply arrive and the menu react to it.
		Engine.Run(1);
		PlayFabManager.OnLoginSuccess -= listener;

		Assert.Equal(LoginType.Guest, seen);
		Assert.False(TestGame.Menu.loginPanel.activeSelf);
		Assert.True(PreferenceManager.isLoggedIn);
		Assert.Equal("Guest", PreferenceManager.loginType);
		Assert.Equal(TestGame.Account.PlayFabId, PlayFabManager.LoggedInUserInfo.PlayFabId);
		// Login also stores a push ID record on the account with public permission, so other
		// players can read it; the overlay invite test sets up the same kind of record for a
		// friend.
		Assert.Equal(PlayFab.ClientModels.UserDataPermission.Public, TestGame.Account.data["oneSignalPushID"].Permission);
	}

	[Fact]
	public void NextStartLogsInSilentlyWithTheSavedType()
	{
		TestGame.Guest();
		// Restarting keeps the saved preferences, so the menu logs in again without showing the
		// panel and without creating a second server account.
		Scenes.Restart();
		Assert.Null(PlayFabManager.LoggedInUserInfo);
		Engine.Run(1);

		Assert.False(TestGame.Menu.loginPanel.activeSelf);
		Assert.Equal(TestGame.Account.PlayFabId, PlayFabManager.LoggedInUserInfo.PlayFabId);
		Assert.Single(PlayFabServer.accounts);
	}

	[Fact]
	public void RefusedLoginShowsTheLoginPanel()
	{
		TestGame.Start();
		string reason = null;
		Action<string> listener = m => reason = m;
		PlayFabManager.OnLoginFail += listener;
		TestGame.Menu.loginPanel.SetActive(false);
		// With the network unreachable, the login fails with the reason ConnectionError and the
		// panel returns.
		Application.internetReachability = NetworkReachability.NotReachable;

		TestGame.Menu.LoginAsGuest();
		Engine.Run(1);
		PlayFabManager.OnLoginFail -= listener;

		Assert.Equal("ConnectionError", reason);
		Assert.True(TestGame.Menu.loginPanel.activeSelf);
		Assert.Null(PlayFabManager.LoggedInUserInfo);
	}

	[Fact]
	public void FacebookLoginBringsPictureNameAndFriendsWhoPlay()
	{
		TestGame.StartWithFacebookFriends();
		// A server account linked to Facebook id 20 makes that friend a player, so only that id
		// ends up in facebookFriendsData.
		PlayFabServer.CreateAccount(null, "20", "Bob");

		TestGame.Menu.LoginToFacebook();
		Engine.Run(1);

		Assert.True(FacebookManager.isInitialized);
		Assert.Equal("Dana", FacebookManager.instance.facebookName);
		Assert.Equal("Dana", PlayFabManager.LoggedInUserInfo.FacebookInfo.FullName);
		Assert.NotNull(FacebookManager.instance.profilePic);
		Assert.Same(FacebookManager.instance.profilePic, TestGame.Menu.profileTexture.mainTexture);
		Assert.Equal(new[] { "20" }, PlayFabManager.instance.facebookFriendsData.Keys.ToArray());
		Assert.Equal("Facebook", PreferenceManager.loginType);
	}

	[Fact]
	public void CancelledFacebookLoginShowsTheLoginPanel()
	{
		TestGame.Start();
		// Here the Facebook login ends cancelled, which must put the login panel back and leave
		// the SDK uninitialized.
		TestGame.Menu.LoginToFacebook();
		Engine.Run(1);
		Assert.True(TestGame.Menu.loginPanel.activeSelf);
		Assert.False(FacebookManager.isInitialized);
	}

	[Fact]
	public void AfterLoginTheMenuShowsTitleDataChipsAndLevel()
	{
		TestGame.Start();
		PlayFabServer.newAccountChips = 7000;
		PreferenceManager.shootOutWinCount = 1;
		// An XP record of 2500 is placed on the account before login, and the menu must show it as
		// level 3 with the level bar half full.
		PlayFabServer.CreateAccount(SystemInfo.deviceUniqueIdentifier, null, null).data["playerXP"] = new PlayFab.ClientModels.UserDataRecord { Value = "2500" };
		TestGame.Menu.LoginAsGuest();
		Engine.Run(1);

		UIMainMenu menu = TestGame.Menu;
		// The buy-in and prize amounts asserted here come from the title data loaded at login.
		Assert.Equal("$1000", menu.shootOutBuyInAmoutLabel.text);
		Assert.Equal(1500, Game.shootOutFirstRoundFirstPrice);
		Assert.Equal(3000, Game.shootOutSecondRoundFirstPrice);
		Assert.Equal(6000, Game.shootOutThirdRoundFirstPrice);
		Assert.Equal(500, Game.slotsBaseRewardAmount);
		Assert.Equal("$7000", menu.totalChipsLabel.text);
		// The chip sprite is sized to the label width plus 70.
		Assert.Equal(menu.totalChipsLabel.width + 70, menu.totalChipsSprite.width);
		Assert.Equal("3", menu.profileLevelLabel.text);
		Assert.Equal(0.5f, menu.profileLevelSlider.value);
		Assert.Equal("Spin is Ready", menu.slotsButtonText.text);
	}

	[Fact]
	public void PlayHoldemLoadsTheTableWithTheBuyIn()
	{
		TestGame.Guest();
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(0.1f);

		Assert.Equal("GameScene", Engine.activeScene);
		Assert.Equal(GameModes.Holdem, Game.selecetdGameMode);
		// Holdem uses a small blind of 10 and a default buy-in of 200.
		Assert.Equal(10, Game.smallBlindAmount);
		Assert.Equal(200, Game.playerChipsForGame);
		Assert.Contains("PlayGameMode mode=Holdem", FB.appEvents);
	}

	[Fact]
	public void ChipsEqualToTheBuyInOpenTheStoreInstead()
	{
		TestGame.Start();
		// A balance of 1000 equals the Sit and Go buy-in of $1000, which is not enough to play, so
		// the store opens and the scene stays MainMenu.
		PlayFabServer.newAccountChips = 1000;
		TestGame.Menu.LoginAsGuest();
		Engine.Run(1);

		TestGame.Menu.PlaySitAndGo();
		Engine.Run(0.1f);

		Assert.Equal("MainMenu", Engine.activeScene);
		Assert.True(TestGame.Menu.storePanel.gameObject.activeSelf);
		Assert.Contains("OpenStore", FB.appEvents);
		TestGame.Menu.CloseStorePanel();
		Assert.False(TestGame.Menu.storePanel.gameObject.activeSelf);
	}

	[Fact]
	public void ShootOutUsesTheRoundBuyIn()
	{
		TestGame.Guest();
		TestGame.Menu.PlayShootOut();
		Engine.Run(0.1f);
		Assert.Equal(GameModes.ShootOut, Game.selecetdGameMode);
		Assert.Equal(50, Game.smallBlindAmount);
		Assert.Equal(500, Game.playerChipsForGame);
	}

	[Fact]
	public void HoldemBuyInPanelFollowsTheSliderAndBalance()
	{
		TestGame.Guest();
		UIMainMenu menu = TestGame.Menu;
		menu.CustomizeHoldemPoker();
		UIHoldemBuyIn panel = menu.holdemBuyInPanel;

		panel.slider.value = 0.5f;
		// At slider 0.5 the chosen buy-in is 1100 against the 200 minimum. IncreaseBuyIn raises it
		// by 90 to 1190, which Play then uses as the chips for the game.
		Assert.Equal("$200/$1100", panel.minMaxBuyInLabel.text);
		Assert.Equal(1100, PreferenceManager.holdemSelectedMinBuyin);
		Assert.True(panel.playButton.activeSelf);
		panel.IncreaseBuyIn();
		Assert.Equal("$200/$1190", panel.minMaxBuyInLabel.text);

		panel.Play();
		Engine.Run(0.1f);
		Assert.Equal("GameScene", Engine.activeScene);
		Assert.Equal(1190, Game.playerChipsForGame);
	}

	[Fact]
	public void HoldemBuyInAboveTheBalanceOffersBuy()
	{
		TestGame.Start();
		PlayFabServer.newAccountChips = 500;
		TestGame.Menu.LoginAsGuest();
		Engine.Run(1);
		UIHoldemBuyIn panel = TestGame.Menu.holdemBuyInPanel;
		TestGame.Menu.CustomizeHoldemPoker();

		// With only 500 chips, slider 0.9 asks for more than the balance, so Play is hidden, Buy
		// is shown and the stored choice is capped at 500.
		panel.slider.value = 0.9f;
		Assert.False(panel.playButton.activeSelf);
		Assert.True(panel.buyButton.activeSelf);
		Assert.Equal(500, PreferenceManager.holdemSelectedMinBuyin);

		panel.BuyChips();
		Assert.True(TestGame.Menu.storePanel.gameObject.activeSelf);
		panel.CloseHoldemBuyInPanel();
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void AtTheTableTheBuyInTimerEndsInBuy()
	{
		TestGame.AtTable(0);
		UIHoldemBuyIn panel = TestGame.Find<UIOverlay>().holdemBuyInPanel;
		bool buy = false;
		Action<bool, bool> listener = (play, b) => buy |= b;
		UIHoldemBuyIn.OnClosedHoldemBuyInPanelEvent += listener;

		// Closing or playing stops the countdown: the next opening counts from ten again.
		panel.gameObject.SetActive(true);
		Engine.Run(3);
		panel.CloseHoldemBuyInPanel();
		Engine.Run(3);
		panel.gameObject.SetActive(true);
		Engine.Run(3);
		panel.Play();
		Engine.Run(3);
		panel.gameObject.SetActive(true);
		// After the last opening, 5.5 s of a ten-second count leave 4.5 s, shown as 0:04, and the
		// listener has not yet seen a buy.
		Engine.Run(5.5f);
		Assert.False(buy);
		Assert.Equal("0:04", panel.timerLabel.text);
		// Running past ten seconds ends the countdown with the buy flag set and hides the panel.
		Engine.Run(5);
		UIHoldemBuyIn.OnClosedHoldemBuyInPanelEvent -= listener;

		Assert.True(buy);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void SitAndGoAndShootOutPanelsOpenAndReportBack()
	{
		TestGame.Guest();
		UIMainMenu menu = TestGame.Menu;
		menu.CustomizeSitAndGo();
		Assert.Equal("$1000", menu.sitAndGoBuyInPanel.buyInAmountLabel.text);
		Assert.Equal("$25/$50", menu.sitAndGoBuyInPanel.smallBlindBigBlindAmountLabel.text);
		menu.sitAndGoBuyInPanel.ClosePanel();
		Assert.Equal("$1000", menu.sitAndGoBuyInAmoutLabel.text);
		Assert.Equal("MainMenu", Engine.activeScene);

		menu.CustomizeShootOut();
		Assert.Equal("ROUND 1", menu.shootOutBuyInPanel.roundLabel.text);
		Assert.Equal("$500", menu.shootOutBuyInPanel.buyInAmountLabel.text);
		menu.shootOutBuyInPanel.Play();
		Engine.Run(0.1f);
		Assert.Equal(GameModes.ShootOut, Game.selecetdGameMode);
	}

	[Fact]
	public void SettingsPanelOpensAndCloses()
	{
		TestGame.Guest();
		UISettings settings = TestGame.Menu.settingsPanel;
		Assert.False(settings.settingsPanel.activeSelf);
		TestGame.Menu.ShowSettingsPanel();
		Assert.True(settings.settingsPanel.activeSelf);
		settings.ClosePanel();
		Assert.False(settings.settingsPanel.activeSelf);
	}

	[Fact]
	public void LuckySpinPaysTheCentreItemsAndCountsTheSpin()
	{
		TestGame.Guest();
		TestGame.Menu.ShowSlotsPanel();
		PokerSlots slots = TestGame.Find<PokerSlots>();
		Vector3 start = slots.columns[0].uiCenterOnChild.transform.localPosition;

		slots.Spin();
		Engine.Run(1.6f);
		Assert.NotEqual(start, slots.columns[2].uiCenterOnChild.transform.localPosition);
		Engine.Run(4.5f);

		int[] values = slots.columns.Select(c => c.slotCenterItem.GetCenterSlotItem().value).ToArray();
		// Combo multiplier: three equal centre items give 3, two distinct values give 2 and three
		// distinct values give 1. For values 1, 1, 3 the win is 500 * 5 * 2 = 5000.
		int combo = values.Distinct().Count() == 1 ? 3 : values.Distinct().Count() == 2 ? 2 : 1;
		int won = 500 * values.Sum() * combo;
		Assert.Equal("$ " + won, slots.winAmountLabel.text);
		// The guest starts with 5000 chips, and the win is added to both the account and the menu
		// label.
		Assert.Equal(5000 + won, TestGame.Account.chips);
		Assert.Equal("$" + (5000 + won), TestGame.Menu.totalChipsLabel.text);
		Assert.Equal("1", TestGame.Account.data["usedSpins"].Value);
		Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(TestGame.Account.data["lastSpinTime"].Value).Date);
		// With one spin used out of the three a day, two remain.
		Assert.Equal("LUCKY SPINS : 2", slots.remainingLabel.text);
	}

	[Fact]
	public void ClosingTheSlotsMidSpinStillPaysTheSpin()
	{
		TestGame.Guest();
		TestGame.Menu.ShowSlotsPanel();
		PokerSlots slots = TestGame.Find<PokerSlots>();
		slots.Spin();
		Engine.Run(1);
		// Closing the panel mid-spin must not lose the payout: after reopening, the reels have
		// stopped and the chips include the win.
		slots.CloseSlotsPanel();
		Engine.Run(5);
		TestGame.Menu.slotsPanel.SetActive(true);
		Engine.Run(1);
		Assert.All(slots.columns, c => Assert.False(c.canSpin));
		int[] values = slots.columns.Select(c => c.slotCenterItem.GetCenterSlotItem().value).ToArray();
		// 4 minus the distinct count gives the same 3, 2 or 1 multiplier as the combo in the
		// previous test.
		Assert.Equal(5000 + 500 * values.Sum() * (4 - values.Distinct().Count()), TestGame.Account.chips);
	}

	[Fact]
	public void ThreeEqualItemsTripleThePayout()
	{
		TestGame.Guest();
		TestGame.Menu.ShowSlotsPanel();
		PokerSlots slots = TestGame.Find<PokerSlots>();
		// Setting every item to 2 forces three equal centre items: 500 * (2 + 2 + 2) * 3 = 9000.
		foreach (SlotItem item in slots.columns.SelectMany(c => c.slotItems)) item.value = 2;
		slots.Spin();
		Engine.Run(6);
		Assert.Equal("$ 9000", slots.winAmountLabel.text);
	}

	[Fact]
	public void WithNoSpinsLeftComeBackTomorrow()
	{
		TestGame.Guest();
		PlayFabManager.instance.usedSpins = 3;
		// Three used spins with a spin time from today leave none, so the panel refuses to open
		// and both the button text and the lever shake.
		TestGame.Menu.lastSpinTime = DateTime.Now.ToString();
		TestGame.Menu.CheckIfslotsGameIsAvailable();

		TestGame.Menu.ShowSlotsPanel();
		Assert.False(TestGame.Menu.slotsPanel.activeSelf);
		Assert.Equal("Come back tomorrow", TestGame.Menu.slotsButtonText.text);
		Assert.True(TestGame.Menu.slotsButtonText.GetComponent<iTween>().isShaking);

		TestGame.Menu.slotsPanel.SetActive(true);
		PokerSlots slots = TestGame.Find<PokerSlots>();
		slots.Spin();
		Assert.True(slots.liverSprite.GetComponent<iTween>().isShaking);
		Assert.Equal("LUCKY SPINS : 0", slots.remainingLabel.text);
	}

	[Fact]
	public void ALaterDayResetsTheUsedSpins()
	{
		TestGame.Start();
		PlayFabServer.Account account = PlayFabServer.CreateAccount(SystemInfo.deviceUniqueIdentifier, null, null);
		account.data["usedSpins"] = new PlayFab.ClientModels.UserDataRecord { Value = "3" };
		// A last spin time from yesterday makes login reset usedSpins to 0 on both the client and
		// the account.
		account.data["lastSpinTime"] = new PlayFab.ClientModels.UserDataRecord { Value = DateTime.Now.AddDays(-1).ToString() };
		TestGame.Menu.LoginAsGuest();
		Engine.Run(1);

		Assert.Equal(0, PlayFabManager.instance.usedSpins);
		Assert.Equal("0", TestGame.Account.data["usedSpins"].Value);
		Assert.Equal("Spin is Ready", TestGame.Menu.slotsButtonText.text);
	}

	[Fact]
	public void EscapeAsksToQuitAndYesQuits()
	{
		TestGame.Guest();
		// The Escape release takes effect on the next engine step.
		Input.Release(KeyCode.Escape);
		Engine.Step();
		Assert.True(TestGame.Dialog.isVisible);
		Assert.Equal("Are you sure you want to quit ?", TestGame.Dialog.body.text);

		TestGame.Click(TestGame.Dialog.noButton);
		Assert.False(TestGame.Dialog.isVisible);
		Assert.False(Engine.quitRequested);

		Input.Release(KeyCode.Escape);
		Engine.Step();
		TestGame.Click(TestGame.Dialog.yesButton);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void InviteFriendsSendsAFacebookRequest()
	{
		TestGame.Start();
		FB.AddUser("20", "Bob");
		// User 10 is friends with user 20, so the invite request must go to 20 alone.
		FB.AddUser("10", "Dana", "20");
		FB.deviceUser = "10";
		TestGame.Menu.LoginToFacebook();
		Engine.Run(1);

		TestGame.Menu.InviteFriendsToGame();
		Engine.Run(0.1f);

		Assert.Equal(new[] { "20" }, FB.sentRequests.Single().to);
		Assert.Contains("InviteFrindsFromMainMenu", FB.appEvents);
	}
}
