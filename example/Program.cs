/*
 * Plays a scripted session against the menu and table code. It builds the scenes, logs in as a
 * guest, spins the slots and joins a Hold'em room. There it seats a RemoteClient beside the local
 * player, plays calls and checks, then quits back to the menu. After each action, Engine.Run gives
 * the frame loop time to carry out what the click started, and Show prints the state it left
 * behind.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The start: does Unity's part (the scenes, the frame loop) and plays one short session: a guest
/// logs in, takes the daily spin, plays a hand of Hold'em against a remote player and goes back to
/// the menu.
/// </summary>
public static class Program
{
	static void Show(string what) { System.Console.WriteLine(">>> " + what); }

	public static void Main()
	{
		// Fixes the seed of Unity's Random, which ListExtensions.Shuffle draws from, so its draws
		// repeat from run to run.
		Random.InitState(2024);
		Scenes.Register();
		Scenes.Restart();
		Engine.Run(0.5f);

		UIMainMenu menu = Object.FindObjectOfType<UIMainMenu>();
		Show("login panel shown: " + menu.loginPanel.activeSelf);
		menu.LoginAsGuest();
		Engine.Run(1);
		Show("logged in as " + PlayFabManager.LoggedInUserInfo.PlayFabId + ", chips label " + menu.totalChipsLabel.text +
			 ", level " + menu.profileLevelLabel.text + ", slots: " + menu.slotsButtonText.text + ", shoot-out buy-in " + menu.shootOutBuyInAmoutLabel.text);

		menu.ShowSlotsPanel();
		PokerSlots slots = Object.FindObjectOfType<PokerSlots>();
		slots.Spin();
		Engine.Run(6);
		Show("lucky spin paid " + slots.winAmountLabel.text + ", " + slots.remainingLabel.text + ", chips label " + menu.totalChipsLabel.text);
		slots.CloseSlotsPanel();

		menu.PlayHoldemPoker();
		Engine.Run(1);
		Show("scene " + Engine.activeScene + ", room " + Game.roomName + ", table chips " + CurrencyManager.instance.playerChips);

		Table table = GameManager.instance.table;
		// Clicks the first sit spot; Scenes wired that spot's listener to call Player.Sit with
		// seat 0.
		UIEventListener.Get(table.availableSeats[0]).Click();
		RemoteClient remote = new RemoteClient("Alice", 1000);
		Engine.Run(0.5f);
		remote.Sit(1);
		Engine.Run(2);
		Show("seats: " + string.Join(", ", table.players.Where(p => p.isSeated).Select(p => p.seatID + " " + p.playerName + " " + p.playerCurrencyLabel.text)));
		Show("my cards: " + string.Join(" ", GameManager.instance.player.cards.Select(c => c.name)) + ", role " + GameManager.instance.player.playerType);

		UIPlayerActions actions = PhotonManager.instance.uiPlayerActions;
		// At most twelve turns; the loop stops early once the local player's winner marker shows
		// or a runner-up has been recorded.
		for (int turn = 0; turn < 12 && GameManager.instance.player.winnerObject.activeSelf == false && PhotonManager.instance.runnerUps.Count == 0; turn++)
		{
			if (actions.callObject.activeSelf) actions.ChooseCall();
			else if (actions.checkObject.activeSelf) actions.ChooseCheck();
			Engine.Run(1);
			Show("community: " + string.Join(" ", GameManager.instance.communityCards.Select(c => c.name)));
		}
		Show("winner: " + string.Join(", ", table.players.Where(p => p.isSeated && p.winnerObject.activeSelf).Select(p => p.playerName)) +
			 "; my table chips " + CurrencyManager.instance.playerChips + ", Alice " + remote.chips);

		Object.FindObjectOfType<UIOverlay>().QuitGame();
		Object.FindObjectOfType<Dialog>().yesButton.GetComponent<UIEventListener>().Click();
		Engine.Run(1);
		// The quit reloaded the menu scene, so the menu found earlier belongs to the old scene and
		// must be looked up again.
		menu = Object.FindObjectOfType<UIMainMenu>();
		Show("back in " + Engine.activeScene + ", account chips " + CurrencyManager.instance.totalPlayerChips + ", label " + menu.totalChipsLabel.text + ", login panel shown: " + menu.loginPanel.activeSelf);
	}
}
