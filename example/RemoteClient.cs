/*
 * Acts as a second player from inside the same process. It registers a Photon player with its own
 * account, publishes its seat and chip total as custom properties, and answers the game events
 * addressed to that player. Sit comes first, then the dealt cards and each SetTurn drive it; chips
 * here is kept equal to the published total, lowered by Move and raised by ShowWinner.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The host's side of one remote player at the table: it joins the local client's room through the
/// Photon stand-in and sends the messages the game's PhotonManager sends, by the same rules (seat,
/// blinds from the dealer, moves). Each turn it plays the next planned action, else call or check.
/// </summary>
public class RemoteClient
{
	public readonly PhotonPlayer player;
	public readonly UserAccountInfo account;
	public readonly Queue<PlayerActions> plan = new Queue<PlayerActions>();
	public readonly List<GameEventName> heard = new List<GameEventName>();
	public int seat = -1;
	public int chips;
	public int raiseAmount = 100;
	public CardData[] cards;
	public int lastShare;

	public RemoteClient(string name, int chips, string facebookID = null)
	{
		this.chips = chips;
		player = PhotonNetwork.AddRemotePlayer(name);
		// PlayFabId is "remote-" plus the Photon ID, so each remote player gets a distinct one; a
		// Facebook ID gives Facebook info carrying the name, otherwise the name becomes the custom
		// ID.
		account = new UserAccountInfo { PlayFabId = "remote-" + player.ID, FacebookInfo = facebookID == null ? null : new UserFacebookInfo { FacebookId = facebookID, FullName = name }, CustomIdInfo = facebookID != null ? null : new UserCustomIdInfo { CustomId = name } };
		PhotonNetwork.OnRemoteEvent += OnEvent;
	}

	void Send(GameEventName name, object data)
	{
		player.RaiseEvent(PhotonManager.GAME_EVENT_CODE, Game.ObjectToByteArray(new EventMessage(name, account, data)), ReceiverGroup.All);
	}

	public void Sit(int seatID)
	{
		seat = seatID;
		// Seat and chips are published before SitAtTable goes out, as in
		// PhotonManager.UpdateOtherPlayersAboutPlayerSeating, so the master finds a total above 0
		// when StartHand picks the seats to deal.
		player.SetCustomProperties(new Hashtable { { PhotonManager.PHOTON_CUST_PROP_SEAT_ID, seatID }, { PhotonManager.PHOTON_CUST_PROP_TOTAL_CHIPS, chips } });
		Send(GameEventName.SitAtTable, seatID);
	}

	public void Move(PlayerActions action, int amount)
	{
		// Fold and check carry 0 and any other move at most the stack: a call of 300 with 120 left
		// sends 120 and leaves 0.
		amount = action == PlayerActions.Fold || action == PlayerActions.Check ? 0 : Mathf.Min(amount, chips);
		chips -= amount;
		player.SetCustomProperties(new Hashtable { { PhotonManager.PHOTON_CUST_PROP_TOTAL_CHIPS, chips } });
		Send(GameEventName.FinishedTurn, new PhotonPlayerMove(seat, action, amount));
	}

	void OnEvent(PhotonPlayer receiver, byte code, object content, int sender)
	{
		if (receiver != player || code != PhotonManager.GAME_EVENT_CODE)
			return;
		EventMessage message = (EventMessage)Game.ByteArrayToObject((byte[])content);
		heard.Add(message.eventName);
		switch (message.eventName)
		{
			case GameEventName.DestributeCards:
				object[] deal = (object[])message.data;
				DistributedCards mine = ((List<DistributedCards>)deal[0]).FirstOrDefault(d => d.photonPlayerID == player.ID);
				if (mine == null)
					return;
				cards = mine.hand;
				int dealer = (int)deal[1];
				// Seats arrive in the order the master dealt them; small blind is the seat after
				// the dealer and big blind the one after that, wrapping, so seats [0, 1] with
				// dealer 0 give small 1 and big 0.
				List<int> seats = ((List<DistributedCards>)deal[0]).Select(d => d.seatID).ToList();
				int small = seats[(seats.IndexOf(dealer) + 1) % seats.Count];
				int big = seats[(seats.IndexOf(small) + 1) % seats.Count];
				if (seat == big)
					Move(PlayerActions.BigBlind, Game.smallBlindAmount * 2);
				else if (seat == small)
					Move(PlayerActions.SmallBlind, Game.smallBlindAmount);
				break;
			case GameEventName.RequestAvailableSeats:
				if (seat >= 0)
					Send(GameEventName.ResponseToAvailableSeats, seat);
				break;
			case GameEventName.SetTurn:
				int[] turn = (int[])message.data;
				if (turn[0] != seat)
					return;
				// turn holds the seat, the amount to call and the move to answer; with nothing
				// planned, any amount to call means Call, otherwise Check.
				PlayerActions action = plan.Count > 0 ? plan.Dequeue() : turn[1] > 0 ? PlayerActions.Call : PlayerActions.Check;
				Move(action, action == PlayerActions.AllIn ? chips : action == PlayerActions.Raise ? raiseAmount : turn[1]);
				break;
			case GameEventName.ShowWinner:
				object[] result = (object[])message.data;
				int w = ((List<PlayerHand>)result[0]).FindIndex(h => h.photonPlayerID == player.ID);
				lastShare = w >= 0 ? ((int[])result[1])[w] : 0;
				// Adds the share of the pot if this player won, plus the unmatched part of the
				// largest bet when result[2] names this seat.
				chips += lastShare + ((int)result[2] == seat ? (int)result[3] : 0);
				player.SetCustomProperties(new Hashtable { { PhotonManager.PHOTON_CUST_PROP_TOTAL_CHIPS, chips } });
				break;
		}
	}
}
