using System.Linq;
using Facebook.Unity;
using PlayFab;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does, on a fresh device and fresh servers, and reaches the
/// table through the menu.
/// </summary>
static class TestGame
{
	public static void Start()
	{
		PlayerPrefs.DeleteAll();
		PlayFabServer.Reset();
		FB.Reset();
		OneSignal.sentNotifications.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Random.InitState(1);
		Scenes.Register();
		Scenes.Restart();
		Engine.Run(0.2f);
	}

	public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	public static UIMainMenu Menu { get { return Find<UIMainMenu>(); } }
	public static Dialog Dialog { get { return Find<Dialog>(); } }
	public static Player Me { get { return GameManager.instance.player; } }
	public static Table Table { get { return GameManager.instance.table; } }
	public static UIPlayerActions Actions { get { return PhotonManager.instance.uiPlayerActions; } }
	public static PlayFabServer.Account Account { get { return PlayFabServer.accounts.Single(a => a.CustomId == SystemInfo.deviceUniqueIdentifier); } }
	public static void Click(GameObject go) { go.GetComponent<UIEventListener>().Click(); }

	/// <summary>
	/// Facebook users Dana (this device), Bob and Carol, her friends.
	/// </summary>
	public static void StartWithFacebookFriends()
	{
		Start();
		FB.AddUser("20", "Bob");
		FB.AddUser("30", "Carol");
		FB.AddUser("10", "Dana", "20", "30");
		FB.deviceUser = "10";
	}

	public static void Guest()
	{
		Start();
		Menu.LoginAsGuest();
		Engine.Run(1);
	}

	/// <summary>
	/// Logs in as a guest, opens the mode's table, sits at seat 0, and seats the remote players
	/// at 1, 2... with the given chips; the first hand is dealt and the blinds are in.
	/// </summary>
	public static RemoteClient[] AtTable(int remotes, GameModes mode = GameModes.Holdem, int chips = 1000)
	{
		Guest();
		if (mode == GameModes.Holdem) Menu.PlayHoldemPoker();
		if (mode == GameModes.SitAndGo) Menu.PlaySitAndGo();
		if (mode == GameModes.ShootOut) Menu.PlayShootOut();
		Engine.Run(1);
		Click(Table.availableSeats[0]);
		RemoteClient[] clients = Enumerable.Range(1, remotes).Select(i => new RemoteClient("Remote" + i, chips)).ToArray();
		Engine.Run(0.2f);
		for (int i = 0; i < remotes; i++) clients[i].Sit(i + 1);
		Engine.Run(2);
		return clients;
	}

	public static string Badge(int seat) { return Table.players[seat].playerGameActionItem.playerAction.actionLabel.text; }
}
