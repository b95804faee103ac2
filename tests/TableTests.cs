/*
 * Plays Texas Hold'em hands at a networked table against RemoteClient players, which act from
 * moves queued in plan. TestGame.AtTable seats the local player at seat 0 with a 200 buy-in by
 * default and puts the remotes, usually holding 1000 chips each, in the seats after it before the
 * deal. The tests steer the local player through TestGame.Actions and then check blinds, pots,
 * badges, community cards and chip totals after Engine.Run.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

public class TableTests
{
	[Fact]
	public void JoiningTakesTheBuyInAndShowsTheFreeSeats()
	{
		TestGame.Guest();
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(1);

		Assert.Equal(PhotonNetwork.room.name, Game.roomName);
		Assert.Equal(200, CurrencyManager.instance.playerChips);
		// Joining takes the 200 buy-in out of the 5000 account balance.
		Assert.Equal(4800, TestGame.Account.chips);
		Assert.All(TestGame.Table.availableSeats, s => Assert.True(s.activeSelf));
	}

	[Fact]
	public void SittingTellsTheRoomAndOthersShowUp()
	{
		TestGame.Guest();
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(1);
		Table table = TestGame.Table;
		Vector3 firstPlace = table.players[0].transform.localPosition;
		// With no account info yet, the seat must still fill, using a GUEST name.
		PlayFabManager.LoggedInUserInfo = null; // the account info has not arrived yet

		TestGame.Click(table.availableSeats[2]);
		Engine.Run(0.2f);
		Assert.Equal(2, PhotonNetwork.player.customProperties[PhotonManager.PHOTON_CUST_PROP_SEAT_ID]);
		Assert.Equal(200, PhotonNetwork.player.customProperties[PhotonManager.PHOTON_CUST_PROP_TOTAL_CHIPS]);
		Assert.True(table.players[2].isSeated);
		Assert.StartsWith("GUEST", table.players[2].playerNameLabel.text);
		// The chosen seat 2 is moved to where seat 0 was drawn, so the local player takes the
		// first place on screen.
		Assert.Equal(firstPlace, table.players[2].transform.localPosition);
		Assert.All(table.availableSeats, s => Assert.False(s.activeSelf));
		// Once the local player is seated, only the seat it took is not invitable.
		Assert.Equal(new[] { true, true, false, true, true }, table.invitableSeats.Select(s => s.activeSelf));

		RemoteClient remote = new RemoteClient("Alice", 1000, "77");
		Engine.Run(0.2f);
		remote.Sit(0);
		Engine.Run(0.2f);
		Assert.True(table.players[0].gameObject.activeSelf);
		Assert.Equal("Alice", table.players[0].playerNameLabel.text);
		Assert.Equal("$ 1000", table.players[0].playerCurrencyLabel.text);
		Assert.False(table.invitableSeats[0].activeSelf);
	}

	[Fact]
	public void TheMasterDealsTwoCardsEachAndTheBlindsArePosted()
	{
		RemoteClient remote = TestGame.AtTable(1)[0];
		Deck deck = GameManager.instance.deck;

		// Two hands of two cards leave 48 cards in the deck.
		Assert.Equal(2, deck.distributedCards.Count);
		Assert.Equal(48, deck.deckData.Count);
		CardData[] dealt = deck.distributedCards.SelectMany(d => d.hand).ToArray();
		Assert.Equal(4, dealt.Select(c => c.cardSuit + "" + c.rank).Distinct().Count());
		// Each client's cards must match what the deck dealt to its seat, and the local card
		// objects are named Card_suit_rank.
		Assert.Equal(remote.cards.Select(c => c.rank), deck.GetCardDataFromDeck(1).Select(c => c.rank));
		Assert.Equal(deck.GetCardDataFromDeck(0).Select(c => "Card_" + c.cardSuit + "_" + c.rank), TestGame.Me.cards.Select(c => c.name));

		// Heads-up, seat 0 is both dealer and big blind. The remote paid the small blind of 10 and
		// called 10 more, and the local stack is 200 - 20 = 180.
		Assert.Equal(PlayerType.BigBet, TestGame.Me.playerType);
		Assert.True(TestGame.Me.isDealer);
		Assert.Equal(TestGame.Table.dealersRef[0].localPosition, TestGame.Table.dealerChipIcon.transform.localPosition);
		Assert.Equal("BIGBLIND", TestGame.Badge(0));
		Assert.Equal("CALL", TestGame.Badge(1));
		Assert.Equal(1000 - 10 - 10, remote.chips);
		Assert.Equal(180, CurrencyManager.instance.playerChips);
	}

	[Fact]
	public void CardFacesComeFromTheCardAssets()
	{
		TestGame.AtTable(1);
		// Rank 12 is the queen: the label shows a red Q with the queen and heart sprites, on the
		// layer 10 passed to CreateCard.
		Card card = GameManager.instance.deck.CreateCard(new CardData { cardSuit = CardSuit.Heart, rank = 12 }, 10);
		CardArt art = card.GetComponentInChildren<CardArt>();
		Assert.Equal("Q", art.cardValueTop.text);
		Assert.Equal(Color.red, art.cardValueTop.color);
		Assert.Same(CardAssetReference.instance.GetQueen, art.cardTypeSprite.sprite);
		Assert.Same(CardAssetReference.instance.GetHeart, art.cardTypeSmallSprite1.sprite);
		Assert.Equal(10, art.gameObject.layer);
	}

	[Fact]
	public void ThreeSeatsRaiseFoldAndTheBadgesFollow()
	{
		RemoteClient[] remotes = TestGame.AtTable(2);
		remotes[0].plan.Enqueue(PlayerActions.Fold);
		UIPlayerActions actions = TestGame.Actions;

		Assert.True(actions.callObject.activeSelf);
		// With three seats, the first player to act faces 20 to call, and its turn timer fills
		// while it waits.
		Assert.Equal("20", actions.callLabel.text);
		Assert.True(TestGame.Me.loaderSprite.gameObject.activeSelf);
		Engine.Run(1);
		Assert.True(TestGame.Me.loaderSprite.fillAmount > 0);

		actions.ChooseRaise();
		// The slider's first step shows 45, and halfway it asks for 110; confirming leaves 200 -
		// 110 = 90.
		Assert.Equal("$ 45", actions.sliderStep1Val.text);
		actions.raiseSlider.value = 0.5f;
		Assert.Equal("$ 110", actions.sliderAmountLabel.text);
		actions.ConfirmRaise();
		Engine.Run(1);

		Assert.Equal("RAISE", TestGame.Badge(0));
		Assert.Equal("$ 110", TestGame.Table.players[0].playerGameActionItem.playerAction.priceLabel.text);
		Assert.Equal(90, CurrencyManager.instance.playerChips);
		Assert.Equal("FOLD", TestGame.Badge(1));
		Assert.True(TestGame.Table.players[1].isFolded);
		// Seat 2 ends at 1000 - 110 with a CHECK badge, and the closed round puts out the three
		// flop cards.
		Assert.Equal("CHECK", TestGame.Badge(2));
		Assert.Equal(1000 - 110, remotes[1].chips);
		Assert.Equal(3, GameManager.instance.communityCards.Count);
	}

	[Fact]
	public void WhenAllButOneFoldTheLastPlayerTakesThePot()
	{
		RemoteClient remote = TestGame.AtTable(1)[0];
		Engine.Run(0.5f);
		TestGame.Actions.ChooseFold();
		Engine.Run(0.5f);

		// The pot of 40 holds both bets of 20; the remote ends at 980 + 40 = 1020 and the folded
		// local stack stays 180.
		Assert.Equal(40, remote.lastShare);
		Assert.Equal(1020, remote.chips);
		Assert.True(TestGame.Table.players[1].winnerObject.activeSelf);
		Assert.Equal(180, CurrencyManager.instance.playerChips);
	}

	[Fact]
	public void LevelBetsDrawTheFlopTurnAndRiver()
	{
		TestGame.AtTable(1);
		List<int> counts = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			Engine.Run(0.5f);
			TestGame.Actions.ChooseCheck();
			Engine.Run(0.5f);
			counts.Add(GameManager.instance.communityCards.Count);
		}
		// Each checked round adds cards: 3 for the flop, 4 after the turn and 5 after the river;
		// the fourth round adds none.
		Assert.Equal(new[] { 3, 4, 5, 5 }, counts);
		// Five community cards and two hole cards must give seven different names.
		Assert.Equal(7, GameManager.instance.communityCards.Select(c => c.name).Concat(TestGame.Me.cards.Select(c => c.name)).Distinct().Count());
	}

	[Fact]
	public void AllInGoesToTheShowdownAndPaysTheBestHand()
	{
		RemoteClient[] remotes = TestGame.AtTable(2);
		remotes[0].plan.Enqueue(PlayerActions.AllIn);
		TestGame.Actions.ChooseAllIn();
		Engine.Run(2);

		Assert.Equal(5, GameManager.instance.communityCards.Count);
		Deck deck = GameManager.instance.deck;
		int[] ranks = Enumerable.Range(0, 3).Select(seat =>
		{
			PlayerHand hand = new PlayerHand { hand = deck.GetCardDataFromDeck(seat), playerSeatID = seat };
			HandValue value = new HandValue();
			new HandEvaluator(hand.hand.Concat(GameManager.instance.communityCards.Select(c => c.cardData)).OrderBy(c => c.rank).ToArray(), hand).EvaluateHand(ref value);
			// Hand kind times a million plus the high card gives one number per seat, so the
			// highest number wins and equal numbers tie.
			return (int)value.hand * 1000000 + value.HighCard;
		}).ToArray();
		int[] winners = Enumerable.Range(0, 3).Where(s => ranks[s] == ranks.Max()).ToArray();
		Assert.Equal(winners, TestGame.Table.players.Where(p => p.isSeated && p.winnerObject.activeSelf).Select(p => p.seatID));
		// Chips are conserved: 200 + 1000 + 1000 = 2200 across the table.
		Assert.Equal(2200, CurrencyManager.instance.playerChips + remotes.Sum(r => r.chips));
		Assert.Equal(3 - winners.Length, PhotonManager.instance.runnerUps.Count);
		// The remote's real cards are shown on seat 1 at the showdown.
		Assert.Equal(remotes[0].cards.Select(c => c.rank), TestGame.Table.players[1].cards.Select(c => c.cardData.rank));
	}

	[Fact]
	public void TheNextHandResetsTheSeatsAndMovesTheDealer()
	{
		RemoteClient remote = TestGame.AtTable(1)[0];
		Engine.Run(0.5f);
		TestGame.Actions.ChooseFold();
		Engine.Run(5.6f);

		Assert.Empty(GameManager.instance.communityCards);
		Assert.False(TestGame.Table.players[1].winnerObject.activeSelf);
		// The dealer moves to seat 1 and the local player posts the small blind: 180 - 10 = 170,
		// while the remote pays 1020 - 20.
		Assert.Equal(PlayerType.SmallBet, TestGame.Me.playerType);
		Assert.False(TestGame.Me.isDealer);
		Assert.Equal(TestGame.Table.dealersRef[1].localPosition, TestGame.Table.dealerChipIcon.transform.localPosition);
		Assert.Equal(2, TestGame.Me.cards.Count);
		Assert.Equal(170, CurrencyManager.instance.playerChips);
		Assert.Equal(1020 - 20, remote.chips);
	}

	[Fact]
	public void AShootOutPaysTheRoundPrizeOnceTheTableIsWon()
	{
		RemoteClient remote = TestGame.AtTable(1, GameModes.ShootOut, 500)[0];
		remote.plan.Enqueue(PlayerActions.Fold);
		TestGame.Actions.ChooseAllIn();
		Engine.Run(6);
		// Winning a hand while the remote still has chips pays nothing, so the account holds 5000
		// minus the 500 buy-in.
		Assert.Equal(0, PreferenceManager.shootOutWinCount);
		Assert.Equal(4500, TestGame.Account.chips);

		remote.plan.Enqueue(PlayerActions.AllIn);
		TestGame.Actions.ChooseAllIn();
		Engine.Run(6);
		Assert.Equal(0, remote.chips);
		Assert.Equal(1, PreferenceManager.shootOutWinCount);
		// Once the remote has no chips the table is won: the win count becomes 1 and the
		// first-round prize of 1500 is added.
		Assert.Equal(4500 + 1500, TestGame.Account.chips);
	}

	[Fact]
	public void RolesGoRoundTheSeatsDealtIn()
	{
		TestGame.Guest();
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(1);
		TestGame.Click(TestGame.Table.availableSeats[2]);
		RemoteClient remote = new RemoteClient("Alice", 1000);
		Engine.Run(0.2f);
		remote.Sit(0);
		Engine.Run(2);

		// With the remote at seat 0 and the local player at seat 2, the remote posts 20 and the
		// local player posts the small blind, then faces 10 more to call.
		Assert.Equal(PlayerType.SmallBet, TestGame.Me.playerType);
		Assert.Equal(980, remote.chips);
		Assert.True(TestGame.Actions.callObject.activeSelf);
		Assert.Equal("10", TestGame.Actions.callLabel.text);
	}

	[Fact]
	public void TheUncalledPartOfABetGoesBack()
	{
		RemoteClient remote = TestGame.AtTable(1, GameModes.Holdem, 100)[0];
		remote.plan.Enqueue(PlayerActions.AllIn);
		Engine.Run(0.5f);
		TestGame.Actions.ChooseAllIn();
		Engine.Run(2);

		Assert.True(TestGame.Table.players[1].winnerObject.activeSelf);
		// Only the matched amount is at stake: the remote ends with 200 and the local player keeps
		// 100.
		Assert.Equal(200, remote.chips);
		Assert.Equal(100, CurrencyManager.instance.playerChips);
	}

	[Fact]
	public void ARaiseStartsAtTheMinimum()
	{
		TestGame.AtTable(1);
		Engine.Run(0.5f);
		TestGame.Actions.ChooseCheck();
		Engine.Run(0.5f);
		TestGame.Actions.ChooseRaise();
		// With no bet yet in the round, the raise starts at the minimum of 20.
		Assert.Equal("$ 20", TestGame.Actions.sliderAmountLabel.text);
		TestGame.Actions.ConfirmRaise();
		Engine.Run(0.2f);
		Assert.Equal("$ 20", TestGame.Table.players[0].playerGameActionItem.playerAction.priceLabel.text);
	}

	[Fact]
	public void FoldedHandsStayHiddenAtTheShowdown()
	{
		RemoteClient[] remotes = TestGame.AtTable(2);
		remotes[0].plan.Enqueue(PlayerActions.Fold);
		remotes[1].plan.Enqueue(PlayerActions.AllIn);
		TestGame.Actions.ChooseAllIn();
		Engine.Run(2);

		Assert.Equal(5, GameManager.instance.communityCards.Count);
		// The folded seat shows no cards, and the remaining opponent shows its two.
		Assert.Empty(TestGame.Table.players[1].cards);
		Assert.Equal(2, TestGame.Table.players[2].cards.Count);
	}

	[Fact]
	public void JoiningShowsThePlayersAlreadySeated()
	{
		RemoteClient remote = TestGame.AtTable(1)[0];
		// After leaving and rejoining, the seated remote must show with 980 left after its blind,
		// and it must have heard the request for available seats.
		PhotonManager.instance.DisconnectFromPhoton(true);
		Engine.Run(0.5f);
		TestGame.Menu.PlayHoldemPoker();
		Engine.Run(1);

		Player seat = TestGame.Table.players[1];
		Assert.True(seat.gameObject.activeSelf);
		Assert.Equal("$ 980", seat.playerCurrencyLabel.text);
		Assert.Equal(1, PhotonManager.instance.totalPlayersAtTable);
		Assert.Contains(GameEventName.RequestAvailableSeats, remote.heard);
	}

	[Fact]
	public void APlayerLeavingMidHandFreesTheSeatAndTheHandGoesOn()
	{
		RemoteClient[] remotes = TestGame.AtTable(2);
		// Removing a player frees seat 1, makes it invitable and drops the count from three to
		// two; a call then still finishes the round and deals the flop.
		PhotonNetwork.RemoveRemotePlayer(remotes[0].player);
		Engine.Run(0.2f);
		Assert.False(TestGame.Table.players[1].gameObject.activeSelf);
		Assert.True(TestGame.Table.invitableSeats[1].activeSelf);
		Assert.Equal(2, PhotonManager.instance.totalPlayersAtTable);

		TestGame.Actions.ChooseCall();
		Engine.Run(1);
		Assert.Equal(3, GameManager.instance.communityCards.Count);
	}

	[Fact]
	public void QuittingReturnsTheChipsAndLoadsTheMenu()
	{
		TestGame.AtTable(1);
		TestGame.Find<UIOverlay>().QuitGame();
		TestGame.Click(TestGame.Dialog.yesButton);
		Engine.Run(0.5f);

		Assert.Equal("MainMenu", Engine.activeScene);
		Assert.Null(PhotonNetwork.room);
		// The unused 180 returns to the account: 4800 + 180 = 4980.
		Assert.Equal(4800 + 180, TestGame.Account.chips);
		Assert.Equal("$4980", TestGame.Menu.totalChipsLabel.text);
		Assert.False(TestGame.Menu.loginPanel.activeSelf);
	}

	[Fact]
	public void TheButtonsFollowThePreviousActionAndTheStack()
	{
		TestGame.AtTable(1);
		UIPlayerActions actions = TestGame.Actions;

		actions.ShowAvailableActions(500, PlayerActions.Raise);
		// Facing 500 with 180 chips leaves only all-in and fold, and the all-in label shows the
		// stack.
		Assert.Equal(new[] { false, false, false, true, true }, new[] { actions.callObject, actions.checkObject, actions.raiseObject, actions.allInObject, actions.foldObject }.Select(o => o.activeSelf));
		Assert.Equal("180", actions.AllInLabel.text);

		actions.ShowAvailableActions(0, PlayerActions.Check);
		// After a check, the player is offered check, raise and fold.
		Assert.Equal(new[] { false, true, true, false, true }, new[] { actions.callObject, actions.checkObject, actions.raiseObject, actions.allInObject, actions.foldObject }.Select(o => o.activeSelf));

		actions.ShowAvailableActions(20, PlayerActions.BigBlind);
		// When the previous action is BigBlind with 20 to match, no button shows.
		Assert.DoesNotContain(new[] { actions.callObject, actions.checkObject, actions.raiseObject, actions.allInObject, actions.foldObject }, o => o.activeSelf);
	}

	[Fact]
	public void ARaiseOfTheWholeStackIsSentAsAllIn()
	{
		RemoteClient remote = TestGame.AtTable(1)[0];
		Engine.Run(0.5f);
		TestGame.Actions.ChooseRaise();
		// With the slider at 1 the raise takes the whole 180-chip stack, which is sent as ALLIN
		// and leaves 0.
		TestGame.Actions.raiseSlider.value = 1;
		TestGame.Actions.ConfirmRaise();
		Engine.Run(0.2f);

		Assert.Equal("ALLIN", TestGame.Badge(0));
		Assert.Equal(0, CurrencyManager.instance.playerChips);
	}
}
