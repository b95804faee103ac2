/*
 * Covers the in-game overlay and shared pieces: inviting Facebook friends by push notification,
 * the guest alert and how dialogs replace each other, the overlay level bar, the network banner,
 * the dialog's OK and loading modes, going back to the menu, and scene objects that animate by
 * themselves. Each test builds its scene through TestGame, often already seated at a table, and
 * advances time with Engine.Run.
 */
using System.Linq;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class OverlayTests
{
	[Fact]
	public void FacebookPlayersInviteFriendsByPush()
	{
		TestGame.StartWithFacebookFriends();
		// Only the first friend has a public push ID; the second has an account but no push ID, so
		// inviting it fails.
		PlayFabServer.CreateAccount(null, "20", "Bob").data["oneSignalPushID"] = new UserDataRecord { Value = "push-bob", Permission = UserDataPermission.Public };
		PlayFabServer.CreateAccount(null, "30", "Carol");
		TestGame.Menu.LoginToFacebook();
		Engine.Run(1);
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(1);

		TestGame.Find<UIOverlay>().ShowInvitePanel();
		Engine.Run(0.5f);
		UIInviteToGameItem[] rows = TestGame.Find<UIInviteToGamePanel>().grid.GetComponentsInChildren<UIInviteToGameItem>();
		Assert.Contains("InviteFrindsFromGame", FB.appEvents);
		// Rows follow the order in which the friend accounts were created, and each row has a
		// picture loaded.
		Assert.Equal(new[] { "Bob", "Carol" }, rows.Select(r => r.nameLabel.text));
		Assert.All(rows, r => Assert.NotNull(r.profileSprite.mainTexture));

		rows[0].Invite();
		rows[1].Invite();
		Engine.Run(0.2f);
		Assert.Equal("Invited", rows[0].buttonLabel.text);
		Assert.Equal("Invite Failed", rows[1].buttonLabel.text);
		// Exactly one notification goes out, and it carries the current room name in its data.
		System.Collections.Generic.Dictionary<string, object> sent = OneSignal.sentNotifications.Single();
		Assert.Equal(Game.roomName, ((System.Collections.Generic.Dictionary<string, string>)sent["data"])["roomName"]);
		Assert.Contains("Dana is inviting you", ((System.Collections.Generic.Dictionary<string, string>)sent["contents"])["en"]);
	}

	[Fact]
	public void GuestsGetAnAlertThatClosesItself()
	{
		TestGame.AtTable(0);
		TestGame.Find<UIOverlay>().ShowInvitePanel();
		Assert.True(TestGame.Dialog.dialogPanel.activeSelf);
		Assert.Equal("Please switch to Facebook account to invite friends", TestGame.Dialog.body.text);
		Assert.False(TestGame.Find<UIInviteToGamePanel>().invitePanel.activeSelf);
		// Guests get an alert that closes after about two seconds instead of the invite panel.
		Engine.Run(2.1f);
		Assert.False(TestGame.Dialog.dialogPanel.activeSelf);
	}

	[Fact]
	public void AQuestionStaysWhenAnEarlierAlertsTimerEnds()
	{
		TestGame.AtTable(0);
		TestGame.Find<UIOverlay>().ShowInvitePanel();
		Engine.Run(1);
		TestGame.Find<UIOverlay>().QuitGame();
		Engine.Run(1.5f);
		// The alert's timer ends near 2 s, but the quit question opened at 1 s must still show at
		// 2.5 s with its Yes button, so an ending timer closes only its own dialog.
		Assert.True(TestGame.Dialog.dialogPanel.activeSelf);
		Assert.True(TestGame.Dialog.yesButton.activeSelf);
	}

	[Fact]
	public void TheOverlayLevelBarFollowsTheXP()
	{
		TestGame.AtTable(0);
		// 4250 XP must show level 5 with the bar a quarter full.
		Game.GetLevelData(4250);
		UIOverlay overlay = TestGame.Find<UIOverlay>();
		Assert.Equal("5", overlay.profileLevelLabel.text);
		Assert.Equal(0.25f, overlay.profileLevelSlider.value);
	}

	[Fact]
	public void TheBannerOpensWithoutNetworkAndClosesWithIt()
	{
		TestGame.AtTable(0);
		Transform banner = TestGame.Find<UINetworkCheck>().transform;
		Engine.Run(1);
		// The third argument is the decimal precision: scale y is 0 while online and reaches 1
		// after five seconds offline.
		Assert.Equal(0, banner.localScale.y, 3);
		Application.internetReachability = NetworkReachability.NotReachable;
		Engine.Run(5);
		Assert.Equal(1, banner.localScale.y, 3);
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Engine.Run(5);
		Assert.Equal(0, banner.localScale.y, 3);
	}

	[Fact]
	public void DialogOkAndLoadingModes()
	{
		TestGame.Start();
		bool? answer = null;
		// This call shows only the OK button, labelled Fine. Clicking it passes true to the
		// callback and hides the dialog.
		DialogBox.Show("Hi", "Body", "Fine", r => answer = r, false, 0);
		Dialog dialog = TestGame.Dialog;
		Assert.True(dialog.okButton.activeSelf);
		Assert.False(dialog.yesButton.activeSelf);
		Assert.Equal("Fine", dialog.okButton.GetComponentInChildren<UILabel>().text);
		TestGame.Click(dialog.okButton);
		Assert.True(answer);
		Assert.False(dialog.isVisible);

		dialog.ShowLoading("Loading");
		Assert.True(dialog.loadingScreen.activeSelf);
		Assert.False(dialog.dialogPanel.activeSelf);
		dialog.HideLoading();
		Assert.False(dialog.loadingScreen.activeSelf);
	}

	[Fact]
	public void BackToHomeLeavesTheTableOnly()
	{
		TestGame.Start();
		// From the main menu, BackToHome leaves the menu in place; from GameScene it loads
		// MainMenu on the next step.
		TestGame.Dialog.BackToHome();
		Engine.Run(0.1f);
		Assert.NotNull(TestGame.Menu);

		Engine.LoadSceneNow("GameScene");
		TestGame.Dialog.BackToHome();
		Engine.Step();
		Assert.Equal("MainMenu", Engine.activeScene);
	}

	[Fact]
	public void ScenePiecesRunByThemselves()
	{
		TestGame.AtTable(1);
		// Three rigid bodies start with upward speeds of 10, 7 and 5, in the order
		// FindObjectsOfType returns them.
		Assert.Equal(new[] { 10f, 7f, 5f }, Object.FindObjectsOfType<Rigidbody>().Select(r => r.velocity.y));
		Assert.Equal(1000, TestGame.Table.dealerChipIcon.GetComponent<SpriteRenderer>().material.renderQueue);

		Card card = TestGame.Me.cards[0];
		Quaternion before = card.GetComponentInChildren<CardArt>().transform.localRotation;
		card.FlipCard();
		Engine.Run(1.1f);
		Assert.NotEqual(before, card.GetComponentInChildren<CardArt>().transform.localRotation);

		Engine.LoadSceneNow("MainMenu");
		LightAnimation blue = Object.FindObjectsOfType<LightAnimation>().Single(l => l.isBlueLight);
		UI2DSprite sprite = blue.GetComponent<UI2DSprite>();
		// The blue light shows its blue sprite at 0.55 s and has switched to the pink one by 1.15
		// s.
		Engine.Run(0.55f);
		Assert.Same(blue.blueSprite, sprite.sprite2D);
		Engine.Run(0.6f);
		Assert.Same(blue.pinkSprite, sprite.sprite2D);
	}
}
