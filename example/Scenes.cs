/*
 * Builds the menu and table scenes object by object and registers each builder under its scene
 * name, so loading by name finds it. Restart clears the static login and table state and reopens
 * the menu as a fresh start. New and Child make named objects under a parent, and each builder
 * then wires by hand the slider callbacks, seat listeners and starting visibility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two scenes, built in code as their scene files would hold them: the objects, the fields the
/// inspector would wire, blank placeholder art. The managers that live across scenes sit in both,
/// as each scene can be started on its own; the copies remove themselves.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("MainMenu", BuildMainMenu);
		Engine.RegisterScene("GameScene", BuildGameScene);
	}

	/// <summary>
	/// The program starts again on this device: a new process (the saved PlayerPrefs and the
	/// servers stay) that opens the main menu.
	/// </summary>
	public static void Restart()
	{
		Engine.Reset();
		PhotonNetwork.ResetServer();
		Facebook.Unity.FB.RestartApp();
		// These statics outlive scene loads, so they are cleared here; the restart then begins
		// with no logged-in user, no Facebook session and no seat.
		PlayFabManager.LoggedInUserInfo = null;
		PlayFabManager.isLoggedInAsGuest = false;
		FacebookManager.isInitialized = false;
		PhotonManager.isLocal = false;
		Engine.LoadSceneNow("MainMenu");
	}

	static T New<T>(string name, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the object's local position, rotation and scale as they are, so
		// positions set afterwards are relative to the parent.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	static GameObject Child(string name, Component parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static void Managers()
	{
		SoundManager sound = Engine.Fill(New<SoundManager>("SoundManager"));
		// One clip per AudioClips value, named after it, so every sound the game asks for has a
		// clip.
		foreach (AudioClips clip in Enum.GetValues(typeof(AudioClips)))
			sound.clips.Add(new AudioClip { name = clip.ToString() });
		New<PlayFabManager>("PlayFabManager");
		New<FacebookManager>("FacebookManager");
		New<CurrencyManager>("CurrencyManager");
		New<AnalyticsManager>("AnalyticsManager");
		New<PushNotificationManager>("PushNotificationManager");
	}

	static void BuildDialog()
	{
		Dialog dialog = New<Dialog>("Dialog");
		dialog.okButton = Child("OK", dialog);
		dialog.yesButton = Child("Yes", dialog);
		dialog.noButton = Child("No", dialog);
		foreach (GameObject button in new[] { dialog.okButton, dialog.yesButton, dialog.noButton })
			New<UILabel>("Label", button.transform);
		// Filled first, then hidden, so the scene opens with no dialog showing.
		Engine.Fill(dialog).HideDialog();
	}

	public static void BuildMainMenu()
	{
		Managers();
		BuildDialog();

		UIMainMenu menu = New<UIMainMenu>("UIMainMenu");
		PokerSlots slots = New<PokerSlots>("SlotsPanel", menu);
		slots.uiMainMenu = menu;
		menu.slotsPanel = slots.gameObject;
		for (int i = 0; i < 3; i++)
			slots.columns.Add(SlotColumn(slots, i));
		Engine.Fill(menu);
		Engine.Fill(slots);
		menu.holdemBuyInPanel.slider.onChange = menu.holdemBuyInPanel.OnSliderValueChange;
		menu.storePanel.gameObject.SetActive(false);
		menu.loginPanel.SetActive(false);
		slots.gameObject.SetActive(false);

		foreach (bool blue in new[] { true, false })
		{
			LightAnimation light = New<LightAnimation>(blue ? "BlueLight" : "PinkLight", menu);
			light.isBlueLight = blue;
			light.delay = 0.5f;
			Engine.Fill(light);
		}
	}

	/// <summary>
	/// A reel: a scroll view whose content holds five items (values 1 to 5, tagged colliders one
	/// unit apart), with the centre marker at the view's centre.
	/// </summary>
	static SlotColumn SlotColumn(PokerSlots slots, int index)
	{
		SlotColumn column = New<SlotColumn>("Column" + index, slots);
		// Columns stand three units apart along x. Items sit one unit apart, and the marker and
		// item radii add to 0.5, so the centre marker's sphere overlaps at most one item of its
		// own column, two only at an exact midpoint.
		column.transform.localPosition = new Vector3(index * 3, 0, 0);
		column.scrollView = New<UIScrollView>("ScrollView", column);
		column.uiCenterOnChild = New<UICenterOnChild>("Content", column.scrollView);
		for (int v = 1; v <= 5; v++)
		{
			SlotItem item = New<SlotItem>("Item" + v, column.uiCenterOnChild);
			item.value = v;
			item.tag = "SlotsItem";
			item.transform.localPosition = new Vector3(0, v - 1, 0);
			item.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
			column.slotItems.Add(item);
		}
		column.slotCenterItem = New<SlotCenterItem>("Center", column);
		column.slotCenterItem.radius = 0.4f;
		return column;
	}

	public static void BuildGameScene()
	{
		Managers();
		BuildDialog();

		GameManager gm = New<GameManager>("GameManager");
		gm.table = New<Table>("Table");
		gm.deck = New<Deck>("Deck");
		gm.deck.gameObject.AddComponent<PhotonView>().observed = gm.deck;
		gm.playerActionsPreset = New<PlayerActionsPreset>("PlayerActionsPreset");
		foreach (PlayerActions action in Enum.GetValues(typeof(PlayerActions)))
			gm.playerActionsPreset.actionPresets.Add(new ActionPreset { actionType = action, actionColor = Color.white, actionText = action.ToString().ToUpper() });
		gm.uiAvatarReference = New<UIAvatarReference>("UIAvatarReference");
		for (int i = 0; i < 3; i++)
			gm.uiAvatarReference.guestAvatars.Add(new Texture2D { name = "guestAvatar" + i });
		gm.cardArtPrefab = Engine.Fill(new GameObject("CardArt").AsPrefab().AddComponent<CardArt>());
		Engine.Fill(New<CardAssetReference>("CardAssetReference"));

		UIOverlay overlay = New<UIOverlay>("UIOverlay");
		overlay.uiInvitePanel = InvitePanel(overlay);
		Engine.Fill(overlay);
		// The raise slider feeds UpdateRaiseValue and the buy-in slider its own change handler;
		// all three buy-in panels then start hidden.
		overlay.uiPlayerActions.raiseSlider.onChange = overlay.uiPlayerActions.UpdateRaiseValue;
		overlay.holdemBuyInPanel.slider.onChange = overlay.holdemBuyInPanel.OnSliderValueChange;
		overlay.holdemBuyInPanel.gameObject.SetActive(false);
		overlay.sitAndGoBuyInPanel.gameObject.SetActive(false);
		overlay.shootOutBuyInPanel.gameObject.SetActive(false);

		Table table = gm.table;
		table.dealerChipIcon = Child("DealerChip", table);
		table.dealerChipIcon.AddComponent<RenderQueue>();
		for (int i = 0; i < 5; i++)
		{
			// Five seats on an ellipse 8 units wide and 6 high, starting at the bottom: seat 0 at
			// angle 0 sits at (0, -3), and seat 1 at 72 degrees at about (3.80, -0.93).
			double angle = i * Math.PI * 2 / 5;
			Vector3 place = new Vector3((float)Math.Sin(angle) * 4, -(float)Math.Cos(angle) * 3, 0);
			Player player = Engine.Fill(New<Player>("Seat" + i, table));
			player.transform.localPosition = place;
			// Seats start hidden; PhotonManager.OnSitAtTable shows a seat once a player takes it.
			player.gameObject.SetActive(false);
			table.players.Add(player);

			// Copied on each pass so each listener keeps its own seat number; the loop variable is
			// shared by all passes and ends at 5.
			int seat = i;
			GameObject sit = Child("Sit" + i, table);
			UIEventListener.Get(sit).onClick = go => player.Sit(seat);
			table.availableSeats.Add(sit);
			GameObject invite = Child("Invite" + i, table);
			UIEventListener.Get(invite).onClick = go => overlay.ShowInvitePanel();
			table.invitableSeats.Add(invite);
			GameObject dealer = Child("DealerSpot" + i, table);
			// Each dealer spot lies on the line from the table centre to its seat, seven tenths of
			// the way out.
			dealer.transform.localPosition = place * 0.7f;
			table.dealersRef.Add(dealer.transform);
		}

		PhotonManager photon = New<PhotonManager>("PhotonManager");
		// PhotonManager shows the turn buttons through the overlay's UIPlayerActions.
		photon.uiPlayerActions = overlay.uiPlayerActions;

		ChipsParticle chips = New<ChipsParticle>("ChipsParticle");
		chips.particleCount = 1;
		chips.greenChip = ChipPrefab("GreenChip");
		chips.redChip = ChipPrefab("RedChip");
		chips.blackChip = ChipPrefab("BlackChip");

		New<UINetworkCheck>("NetworkBanner", overlay);
	}

	static GameObject ChipPrefab(string name)
	{
		GameObject chip = new GameObject(name).AsPrefab();
		chip.AddComponent<Rigidbody>();
		return chip;
	}

	static UIInviteToGamePanel InvitePanel(UIOverlay overlay)
	{
		UIInviteToGamePanel panel = New<UIInviteToGamePanel>("UIInviteToGamePanel", overlay);
		panel.invitePanel = Child("InvitePanel", panel);
		panel.scrollView = New<UIScrollView>("ScrollView", panel.invitePanel.transform);
		panel.grid = New<UIGrid>("Grid", panel.scrollView);
		panel.inviteItemPrefab = Engine.Fill(new GameObject("InviteItem").AsPrefab().AddComponent<UIInviteToGameItem>()).gameObject;
		return panel;
	}
}
