/*
 * Runs a Hold'em table over Photon. It connects and joins or creates a room tagged with the chosen
 * game mode. Each game message is a serialized EventMessage sent to all clients, the sender
 * included, so every client handles its own moves through the same OnEvent path. Every client
 * keeps the seat map and shows what arrives. Only the master client keeps the hand state and
 * advances it through ApplyMove, Continue, NextTurn and NextRound. ManageWinners ends the hand,
 * and a RestartGame message after restartDelay starts the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using PlayFab.ClientModels;

/// <summary>
/// The table's network side. It joins a room for the chosen mode and carries the game's messages
/// (one EventMessage each) between the clients. The master client runs the hand: it deals, keeps
/// the bets and the turns, draws the community cards and settles the pot. Every client, the
/// master too, shows what the messages say.
/// </summary>
public class PhotonManager : Photon.MonoBehaviour
{
	public const string PHOTON_CUST_PROP_TOTAL_CHIPS = "totalChips";
	public const string PHOTON_CUST_PROP_PLAYERTYPE = "playerType";
	public const string PHOTON_CUST_PROP_SEAT_ID = "seatID";
	public const string ROOM_PROP_GAME_MODE = "gameMode";
	public const byte GAME_EVENT_CODE = 1;

	public static PhotonManager instance;
	/// <summary>
	/// True while the local player sits at the table.
	/// </summary>
	public static bool isLocal;

	public UIPlayerActions uiPlayerActions;
	public float restartDelay = 5f;
	[NonSerialized] public int totalPlayersAtTable;
	/// <summary>
	/// Runner-up placings by seat, filled by ShowRunnerUpWinners and cleared on restart.
	/// </summary>
	[NonSerialized] public Dictionary<int, RunnerUpPrize> runnerUps = new Dictionary<int, RunnerUpPrize>();

	// Every client: who sits where.
	Dictionary<int, PhotonPlayer> seatPlayers = new Dictionary<int, PhotonPlayer>();
	Dictionary<int, UserAccountInfo> seatAccounts = new Dictionary<int, UserAccountInfo>();

	// The master client's hand.
	GameRounds round = GameRounds.None;
	/// <summary>
	/// Holds a seat number, not an index into handSeats; -1 makes the first hand's dealer the
	/// lowest seat dealt in.
	/// </summary>
	int dealerIndex = -1;
	/// <summary>
	/// highestBet is the largest bet this round, turnSeat the seat last given the turn, and
	/// blindsPosted counts blinds until both are in.
	/// </summary>
	int highestBet, turnSeat, blindsPosted;
	/// <summary>
	/// The Raise or AllIn that last set highestBet, sent with each turn as the move to answer;
	/// blinds leave it at Call.
	/// </summary>
	PlayerActions lastBetAction;
	List<int> handSeats = new List<int>();
	/// <summary>
	/// bets is per betting round and reset in NextRound; spent is per hand and decides the pot and
	/// the unmatched return.
	/// </summary>
	Dictionary<int, int> bets = new Dictionary<int, int>();
	Dictionary<int, int> spent = new Dictionary<int, int>();
	HashSet<int> folded = new HashSet<int>();
	HashSet<int> allIn = new HashSet<int>();
	/// <summary>
	/// Seats that have acted since highestBet last rose; a bet above it clears the set, so everyone
	/// must answer it.
	/// </summary>
	HashSet<int> acted = new HashSet<int>();

	Table table { get { return GameManager.instance.table; } }
	Deck deck { get { return GameManager.instance.deck; } }

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		PhotonNetwork.OnEventCall += OnEvent;
	}

	void OnDisable()
	{
		PhotonNetwork.OnEventCall -= OnEvent;
	}

	void Start()
	{
		table.HideAllAvailableSeats();
		table.ToggleAllInviatableSeats(false, -1);
		foreach (Player player in table.players)
		{
			player.playerGameActionItem.CachePosAndScale();
		}
		PhotonNetwork.ConnectUsingSettings("1.0");
	}

	#region Room
	void OnConnectedToMaster()
	{
		Hashtable mode = new Hashtable { { ROOM_PROP_GAME_MODE, (int)Game.selecetdGameMode } };
		// Matches only rooms with the same game-mode property; a room holds as many players as the
		// table has seats.
		PhotonNetwork.JoinRandomRoom(mode, (byte)table.players.Count);
	}

	void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		// No open room matched, so a new one is made with the same property, where later players
		// of that mode can find it.
		RoomOptions options = new RoomOptions { MaxPlayers = (byte)table.players.Count };
		options.CustomRoomProperties[ROOM_PROP_GAME_MODE] = (int)Game.selecetdGameMode;
		PhotonNetwork.CreateRoom(null, options, null);
	}

	void OnJoinedRoom()
	{
		Game.roomName = PhotonNetwork.room.name;
		Debug.Log("Joined room " + Game.roomName + " for " + Game.selecetdGameMode);
		// The buy-in leaves the account as soon as a room is joined, before the player picks a
		// seat.
		CurrencyManager.instance.TakeChipsForGame(Game.playerChipsForGame);

		for (int i = 0; i < table.availableSeats.Count; i++)
		{
			int seat = i;
			// A seat stays clickable only when no other player's published seat equals it; Equals
			// compares the boxed numbers by value.
			table.availableSeats[i].SetActive(!PhotonNetwork.otherPlayers.Any(p => Equals(p.customProperties[PHOTON_CUST_PROP_SEAT_ID], seat)));
		}
		// Seated clients answer with their seats, which fills seatPlayers with players who sat
		// before this client joined.
		Send(GameEventName.RequestAvailableSeats, null);
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		foreach (int seat in seatPlayers.Where(p => p.Value == otherPlayer).Select(p => p.Key).ToList())
		{
			Debug.Log("Player left seat " + seat);
			seatPlayers.Remove(seat);
			seatAccounts.Remove(seat);
			totalPlayersAtTable = seatPlayers.Count;

			Player player = table.players[seat];
			player.isSeated = false;
			player.ResetLocalPlayerData();
			player.gameObject.SetActive(false);
			// A freed seat is offered only to a client not yet seated; a seated client gets invite
			// spots instead.
			table.availableSeats[seat].SetActive(!isLocal);
			if (isLocal)
			{
				table.ToggleAllInviatableSeats(true, table.CurrentPlayerIndexInTable());
			}

			// Only the master, during a hand, treats the leaver as folded; folded.Add returns
			// false if they had already folded, so the hand is not advanced twice.
			if (PhotonNetwork.isMasterClient && round != GameRounds.None && round != GameRounds.ShowDown && handSeats.Contains(seat) && folded.Add(seat))
			{
				// The hand moves on here only when it was the leaver's turn or one player remains;
				// otherwise the current player's move advances it.
				if (turnSeat == seat || handSeats.Count(s => !folded.Contains(s)) == 1)
				{
					Continue();
				}
			}
		}
	}

	/// <summary>
	/// Leaves the table: the chips go back to the account.
	/// </summary>
	public void DisconnectFromPhoton(bool loadMainMenu)
	{
		// Chips go back while playerChips still holds the table stack, before isLocal is cleared
		// and the connection closes.
		CurrencyManager.instance.ReturnChipsFromGame();
		isLocal = false;
		PhotonNetwork.Disconnect();
		if (loadMainMenu)
		{
			SceneManager.LoadScene("MainMenu");
		}
	}
	#endregion

	#region Custom properties
	public void UpdateOtherPlayersAboutPlayerSeating(int seatID)
	{
		// Set before sending, because this client also receives its own SitAtTable and
		// OnSitAtTable checks isLocal to show the invite spots.
		isLocal = true;
		Hashtable props = new Hashtable { { PHOTON_CUST_PROP_SEAT_ID, seatID }, { PHOTON_CUST_PROP_TOTAL_CHIPS, CurrencyManager.instance.playerChips } };
		PhotonNetwork.player.SetCustomProperties(props);
		Send(GameEventName.SitAtTable, seatID);
	}

	public object GetCustomProperties(string key, PhotonPlayer player)
	{
		return player.customProperties[key];
	}

	public void UpdateCustomProperties(string key, object value, PhotonPlayer player)
	{
		player.SetCustomProperties(new Hashtable { { key, value } });
	}
	#endregion

	#region Messages
	void Send(GameEventName eventName, object data)
	{
		EventMessage message = new EventMessage(eventName, PlayFabManager.LoggedInUserInfo, data);
		PhotonNetwork.RaiseEvent(GAME_EVENT_CODE, Game.ObjectToByteArray(message), true, new RaiseEventOptions { Receivers = ReceiverGroup.All });
	}

	void OnEvent(byte eventCode, object content, int senderId)
	{
		if (eventCode != GAME_EVENT_CODE)
			return;

		EventMessage message = (EventMessage)Game.ByteArrayToObject((byte[])content);
		PhotonPlayer sender = PhotonNetwork.playerList.FirstOrDefault(p => p.ID == senderId);
		Debug.Log("Photon event " + message.eventName + " from " + sender);

		switch (message.eventName)
		{
			case GameEventName.SitAtTable:
				OnSitAtTable(sender, message.userAccountInfo, (int)message.data);
				break;
			case GameEventName.RequestAvailableSeats:
				if (isLocal)
					Send(GameEventName.ResponseToAvailableSeats, table.CurrentPlayerIndexInTable());
				break;
			case GameEventName.ResponseToAvailableSeats:
				if (!seatPlayers.ContainsKey((int)message.data))
					OnSitAtTable(sender, message.userAccountInfo, (int)message.data);
				break;
			case GameEventName.DestributeCards:
				OnDistributeCards((object[])message.data);
				break;
			case GameEventName.SetTurn:
				OnSetTurn((int[])message.data);
				break;
			case GameEventName.FinishedTurn:
				OnFinishedTurn((PhotonPlayerMove)message.data);
				break;
			case GameEventName.DrawThreeCommunityCards:
			case GameEventName.DrawFourthCommunityCard:
			case GameEventName.DrawFifthCommunityCard:
				SoundManager.instance.PlaySound(AudioClips.CommunityCardShow);
				GameManager.instance.AddCommunityCards((CardData[])message.data);
				break;
			case GameEventName.StartShowDownRound:
				if (PhotonNetwork.isMasterClient)
					ShowDown();
				break;
			case GameEventName.ShowWinner:
				OnShowWinner((object[])message.data);
				break;
			case GameEventName.ShowRunnerUpWinners:
				OnShowRunnerUpWinners((object[])message.data);
				break;
			case GameEventName.RestartGame:
				OnRestartGame();
				break;
		}
	}

	void OnSitAtTable(PhotonPlayer sender, UserAccountInfo info, int seatID)
	{
		seatPlayers[seatID] = sender;
		seatAccounts[seatID] = info;
		totalPlayersAtTable = seatPlayers.Count;

		Player player = table.players[seatID];
		player.gameObject.SetActive(true);
		table.availableSeats[seatID].SetActive(false);
		player.UpdateOtherPlayerSeat(sender, info, seatID);
		if (isLocal)
		{
			table.ToggleAllInviatableSeats(true, table.CurrentPlayerIndexInTable());
		}

		// The master starts a hand one second after the second player sits; IsInvoking stops a
		// third player sitting within that second from scheduling another.
		if (PhotonNetwork.isMasterClient && round == GameRounds.None && totalPlayersAtTable >= 2 && !IsInvoking("StartHand"))
		{
			Invoke("StartHand", 1f);
		}
	}

	/// <summary>
	/// Each seated client shows its own cards, takes its role from the dealer, and the small and
	/// big bets post their blinds.
	/// </summary>
	void OnDistributeCards(object[] data)
	{
		deck.distributedCards = (List<DistributedCards>)data[0];
		int dealer = (int)data[1];
		SoundManager.instance.PlaySound(AudioClips.CardsDistribute);

		// Clients not seated, and seats not dealt in for lack of chips, only store the deal.
		if (!isLocal || !deck.distributedCards.Any(c => c.photonPlayerID == PhotonNetwork.player.ID))
			return;

		Player local = GameManager.instance.player;
		local.UpdatePlayerCards(deck.GetCardDataFromPhotonID(PhotonNetwork.player.ID));
		local.SetPlayerTypeInfo(dealer);

		if (local.playerType == PlayerType.SmallBet)
		{
			// Blinds go through the normal move path, so the master counts them in ApplyMove.
			OnPlayerChoseAction(PlayerActions.SmallBlind, Game.smallBlindAmount);
		}
		else if (local.playerType == PlayerType.BigBet)
		{
			OnPlayerChoseAction(PlayerActions.BigBlind, Game.smallBlindAmount * 2);
		}
	}

	void OnSetTurn(int[] turn)
	{
		int seat = turn[0];
		// Every client runs that seat's turn timer; only the seat's own client shows buttons, with
		// the amount to call and the move to answer.
		table.players[seat].TweenTurnTimer();
		if (isLocal && seat == table.CurrentPlayerIndexInTable())
		{
			SoundManager.instance.PlaySound(AudioClips.PlayerTurnLocal);
			uiPlayerActions.ShowAvailableActions(turn[1], (PlayerActions)turn[2]);
		}
	}

	/// <summary>
	/// The local player's move: the chips leave the stack and every client is told.
	/// </summary>
	public void OnPlayerChoseAction(PlayerActions action, int chips)
	{
		if (action == PlayerActions.Fold || action == PlayerActions.Check)
		{
			chips = 0;
		}
		// A move larger than the stack is cut down to the stack, so the table never sees more
		// chips than the player holds.
		chips = Mathf.Min(chips, CurrencyManager.instance.playerChips);
		CurrencyManager.instance.playerChips -= chips;
		// Published before the move is sent; ShowRemoteChips on other clients reads this property
		// when the move arrives.
		UpdateCustomProperties(PHOTON_CUST_PROP_TOTAL_CHIPS, CurrencyManager.instance.playerChips, PhotonNetwork.player);
		Send(GameEventName.FinishedTurn, new PhotonPlayerMove(table.CurrentPlayerIndexInTable(), action, chips));
	}

	void OnFinishedTurn(PhotonPlayerMove move)
	{
		Player player = table.players[move.seatID];
		PlayerActions action = Game.GetPlayerActionFromString(move.actionType);
		player.HideTurnTimer();
		player.ShowTableAction(move);
		if (action == PlayerActions.Fold)
		{
			player.isFolded = true;
		}
		ShowRemoteChips(player);
		SoundManager.instance.PlaySound(action == PlayerActions.Check ? AudioClips.Check : AudioClips.CallRaise);

		if (PhotonNetwork.isMasterClient)
		{
			ApplyMove(move.seatID, action, move.chips);
		}
	}

	/// <summary>
	/// A remote seat shows the chips its player last published; the local seat follows CurrencyManager.
	/// </summary>
	void ShowRemoteChips(Player player)
	{
		PhotonPlayer owner;
		if (seatPlayers.TryGetValue(player.seatID, out owner) && !owner.isLocal)
		{
			player.UpdateChips((int)GetCustomProperties(PHOTON_CUST_PROP_TOTAL_CHIPS, owner));
		}
	}

	/// <summary>
	/// Shows the hands still in; the winners take their shares, and the owner of the largest bet
	/// takes back its unmatched part.
	/// </summary>
	void OnShowWinner(object[] data)
	{
		List<PlayerHand> winners = (List<PlayerHand>)data[0];
		int[] shares = (int[])data[1];
		uiPlayerActions.HideAllButtons();

		foreach (Player player in table.players.Where(p => p.isSeated && !p.isFolded))
		{
			// Winners are matched to seats by playerSeatID for display; the chip credit below
			// matches this client by Photon player ID instead.
			int w = winners.FindIndex(h => h.playerSeatID == player.seatID);
			player.HideTurnTimer();
			player.ShowWinnerUI(w >= 0 ? winners[w].hand : null, w >= 0, player.seatID);
			if (w >= 0)
			{
				Debug.Log("Winner : " + player.playerName + " with " + winners[w].pokerHand + " wins $" + shares[w]);
			}
		}
		SoundManager.instance.PlaySound(AudioClips.CollectPot);

		int mine = winners.FindIndex(h => h.photonPlayerID == PhotonNetwork.player.ID);
		// data[2] is the seat with the largest total bet and data[3] its unmatched part, returned
		// only to that seat's own client.
		int back = isLocal && (int)data[2] == table.CurrentPlayerIndexInTable() ? (int)data[3] : 0;
		if (mine < 0 && back == 0)
			return;

		CurrencyManager.instance.playerChips += back + (mine < 0 ? 0 : shares[mine]);
		UpdateCustomProperties(PHOTON_CUST_PROP_TOTAL_CHIPS, CurrencyManager.instance.playerChips, PhotonNetwork.player);
	}

	/// <summary>
	/// The local player wins a Shoot-Out table when, after a hand, no other seated player has chips
	/// left: the round's first prize is paid and the next round opens.
	/// </summary>
	void PayShootOutPrize()
	{
		// Another seat counts as out when its published total is 0; a win count of 3 or more gives
		// prize 0 and pays nothing.
		if (isLocal && Game.selecetdGameMode == GameModes.ShootOut && seatPlayers.Values.All(p => p.isLocal || (int)GetCustomProperties(PHOTON_CUST_PROP_TOTAL_CHIPS, p) == 0))
		{
			int prize = 0;
			switch (PreferenceManager.shootOutWinCount)
			{
				case 0:
					prize = Game.shootOutFirstRoundFirstPrice;
					break;
				case 1:
					prize = Game.shootOutSecondRoundFirstPrice;
					break;
				case 2:
					prize = Game.shootOutThirdRoundFirstPrice;
					break;
			}
			if (prize > 0)
			{
				AnalyticsManager.instance.LogEvent(GameEvents.WonGame, "mode", GameModes.ShootOut);
				CurrencyManager.instance.AddChips(prize);
				PreferenceManager.shootOutWinCount++;
			}
		}
	}

	void OnShowRunnerUpWinners(object[] data)
	{
		RunnerUpPrize place = (RunnerUpPrize)data[1];
		foreach (int seat in (int[])data[0])
		{
			runnerUps[seat] = place;
			Debug.Log(place + " place : " + table.players[seat].playerName);
		}
	}

	void OnRestartGame()
	{
		PayShootOutPrize();
		foreach (Player player in table.players.Where(p => p.isSeated))
		{
			player.ResetLocalPlayerData();
			ShowRemoteChips(player);
		}
		GameManager.instance.ClearCommunityCards();
		uiPlayerActions.HideAllButtons();
		runnerUps.Clear();

		if (PhotonNetwork.isMasterClient)
		{
			// Only the master resets the round and deals again; with fewer than two seats holding
			// chips, StartHand deals nothing and round stays None until OnSitAtTable starts a
			// hand.
			round = GameRounds.None;
			StartHand();
		}
	}
	#endregion

	#region Master client
	/// <summary>
	/// Deals two cards to every seat with chips; the dealer moves on to the next seat dealt in.
	/// </summary>
	void StartHand()
	{
		// Seats whose published total is above 0, in ascending seat order, which SeatAfterDealer
		// and NextTurn walk around.
		handSeats = seatPlayers.Keys.Where(s => (int)GetCustomProperties(PHOTON_CUST_PROP_TOTAL_CHIPS, seatPlayers[s]) > 0).OrderBy(s => s).ToList();
		if (handSeats.Count < 2)
			return;

		deck.CreateDeck();
		foreach (int seat in handSeats)
		{
			deck.distributedCards.Add(new DistributedCards { seatID = seat, photonPlayerID = seatPlayers[seat].ID, hand = deck.GetCards(2) });
		}

		// The next seat above the previous dealer, wrapping to the lowest: with seats [0, 2, 3],
		// dealer 2 passes to 3 and dealer 3 passes to 0.
		dealerIndex = handSeats.Where(s => s > dealerIndex).DefaultIfEmpty(handSeats[0]).First();
		round = GameRounds.PreflopRound;
		highestBet = 0;
		blindsPosted = 0;
		lastBetAction = PlayerActions.Call;
		bets = handSeats.ToDictionary(s => s, s => 0);
		spent = handSeats.ToDictionary(s => s, s => 0);
		folded.Clear();
		allIn.Clear();
		acted.Clear();

		Debug.Log("Starting hand, dealer " + dealerIndex + ", seats " + string.Join(",", handSeats));
		Send(GameEventName.DestributeCards, new object[] { deck.distributedCards, dealerIndex });
	}

	/// <summary>
	/// The seat offset places after the dealer among the seats dealt in, as Player.SetPlayerTypeInfo counts.
	/// </summary>
	int SeatAfterDealer(int offset)
	{
		return handSeats[(handSeats.IndexOf(dealerIndex) + offset) % handSeats.Count];
	}

	void ApplyMove(int seat, PlayerActions action, int chips)
	{
		if (round == GameRounds.None || round == GameRounds.ShowDown || !handSeats.Contains(seat))
			return;

		bets[seat] += chips;
		spent[seat] += chips;
		if (action == PlayerActions.Fold)
			folded.Add(seat);
		if (action == PlayerActions.AllIn)
			allIn.Add(seat);

		if (bets[seat] > highestBet)
		{
			highestBet = bets[seat];
			acted.Clear();
			if (action == PlayerActions.Raise || action == PlayerActions.AllIn)
				lastBetAction = action;
		}

		if (action == PlayerActions.SmallBlind || action == PlayerActions.BigBlind)
		{
			// Blinds do not count as acting, so the big blind still gets a turn. NextTurn starts
			// after the seat two past the dealer: with seats [0, 1, 2] and dealer 0 that is seat
			// 2, so seat 0 acts first; heads-up with dealer 0, seat 1 acts first.
			if (++blindsPosted == 2)
			{
				turnSeat = SeatAfterDealer(2);
				NextTurn();
			}
			return;
		}

		acted.Add(seat);
		Continue();
	}

	/// <summary>
	/// The hand ends when one player is left; the round ends when everyone who can still bet has
	/// acted and matched the highest bet.
	/// </summary>
	void Continue()
	{
		List<int> inHand = handSeats.Where(s => !folded.Contains(s)).ToList();
		if (inHand.Count == 1)
		{
			// A lone remaining player wins with an empty HandValue, since no hands are compared.
			ManageWinners(new Dictionary<object, object> { { HandOf(inHand[0]), new HandValue() } });
			return;
		}

		List<int> canBet = inHand.Where(s => !allIn.Contains(s)).ToList();
		// Either everyone who can still bet has acted and matches highestBet, or only one player
		// can and already covers it, for example after the others went all-in.
		bool roundOver = canBet.All(s => acted.Contains(s) && bets[s] == highestBet) || (canBet.Count == 1 && bets[canBet[0]] >= highestBet);
		if (roundOver)
			NextRound();
		else
			NextTurn();
	}

	void NextTurn()
	{
		int index = handSeats.IndexOf(turnSeat);
		for (int i = 1; i <= handSeats.Count; i++)
		{
			// Walks the seats after turnSeat, wrapping and skipping folded and all-in ones; if
			// turnSeat is not in the list, IndexOf gives -1 and the search starts at the first
			// seat.
			int seat = handSeats[(index + i + handSeats.Count) % handSeats.Count];
			if (folded.Contains(seat) || allIn.Contains(seat))
				continue;

			turnSeat = seat;
			int toCall = highestBet - bets[seat];
			// With nothing to call, the move to answer is Check; otherwise it is the last raise or
			// all-in, or Call.
			PlayerActions previous = toCall > 0 ? lastBetAction : PlayerActions.Check;
			Send(GameEventName.SetTurn, new int[] { seat, toCall, (int)previous });
			return;
		}
	}

	void NextRound()
	{
		foreach (int seat in handSeats)
		{
			bets[seat] = 0;
		}
		highestBet = 0;
		acted.Clear();
		lastBetAction = PlayerActions.Call;
		// Advances in GameRounds declaration order; any value after the river case falls to
		// default and starts the showdown.
		round++;

		switch (round)
		{
			case GameRounds.FlopRound:
				Send(GameEventName.DrawThreeCommunityCards, deck.GetCards(3));
				break;
			case GameRounds.TurnRound:
				Send(GameEventName.DrawFourthCommunityCard, deck.GetCards(1));
				break;
			case GameRounds.RiverRound:
				Send(GameEventName.DrawFifthCommunityCard, deck.GetCards(1));
				break;
			default:
				Send(GameEventName.StartShowDownRound, null);
				return;
		}

		// Betting after the flop starts with the first seat after the dealer that can still bet.
		turnSeat = dealerIndex;
		// When fewer than two players can bet, no one is asked: with one all-in and one caller,
		// flop, turn and river are sent in a row, then the showdown.
		if (handSeats.Count(s => !folded.Contains(s) && !allIn.Contains(s)) < 2)
			NextRound();
		else
			NextTurn();
	}

	PlayerHand HandOf(int seat)
	{
		return new PlayerHand { hand = deck.GetCardDataFromDeck(seat), playerSeatID = seat, photonPlayerID = seatPlayers[seat].ID, playerInfo = seatAccounts[seat] };
	}

	/// <summary>
	/// Runs once the river has reached every client: the hands still in are ranked and compared.
	/// </summary>
	void ShowDown()
	{
		foreach (int seat in handSeats.Where(s => !folded.Contains(s)))
		{
			deck.SortPlayerHandWithCommunityCards(HandOf(seat));
		}
		deck.CompareHands();
	}

	/// <summary>
	/// The part of the largest bet in the hand that no one else matched goes back to its owner; the
	/// rest of the pot is split evenly between the winners, an odd chip to the first.
	/// </summary>
	public void ManageWinners(Dictionary<object, object> winners)
	{
		// With spent {0: 500, 1: 200, 2: 200}, top is 0, back 300 and pot 600, so two winners take
		// 300 each, and a pot of 601 splits 301 and 300. Two equal largest totals give back 0.
		int top = spent.OrderByDescending(s => s.Value).First().Key;
		// Needs at least two seats in spent, which StartHand ensures by dealing only when two
		// seats have chips.
		int back = spent[top] - spent.Where(s => s.Key != top).Max(s => s.Value);
		int pot = spent.Values.Sum() - back;
		List<PlayerHand> hands = winners.Keys.Cast<PlayerHand>().ToList();
		int[] shares = hands.Select((h, i) => pot / hands.Count + (i < pot % hands.Count ? 1 : 0)).ToArray();
		// Setting ShowDown makes ApplyMove ignore further moves until the restart deals a new
		// hand.
		round = GameRounds.ShowDown;
		Send(GameEventName.ShowWinner, new object[] { hands, shares, top, back });
		Invoke("RestartHand", restartDelay);
	}

	public void ManagerSecondAndThirdWinners(Dictionary<object, object> runnerUpHands, RunnerUpPrize place)
	{
		int[] seats = runnerUpHands.Keys.Cast<PlayerHand>().Select(h => h.playerSeatID).ToArray();
		Send(GameEventName.ShowRunnerUpWinners, new object[] { seats, place });
	}

	void RestartHand()
	{
		Send(GameEventName.RestartGame, null);
	}
	#endregion
}
