/*
 * Checks the deck on its own: building a full deck and dealing it, naming each poker hand from
 * seven cards, paying the best hand at a seated table, and copying the deck through its photon
 * view. Cards are written as two-letter codes, and the helper turns them into CardData sorted by
 * rank before they reach EvaluateHand.
 */
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class DeckTests
{
	static CardData[] Cards(string text)
	{
		// The rank is the first letter's position in the rank string plus two, so '2' gives 2, 'T'
		// gives 10 and 'A' gives 14. The suit is the second letter's position in "CDHS", cast to
		// CardSuit. A letter missing from either string gives position -1.
		return text.Split(' ').Select(c => new CardData { rank = "23456789TJQKA".IndexOf(c[0]) + 2, cardSuit = (CardSuit)"CDHS".IndexOf(c[1]) }).OrderBy(c => c.rank).ToArray();
	}

	[Fact]
	public void ANewDeckHolds52DistinctCardsAndDealsWithoutRepeats()
	{
		TestGame.Start();
		Deck deck = new GameObject("Deck").AddComponent<Deck>();
		deck.CreateDeck();
		// Suit and rank are joined into one key so that Distinct counts 52 only when no card
		// repeats.
		Assert.Equal(52, deck.deckData.Select(c => c.cardSuit + "" + c.rank).Distinct().Count());
		Assert.All(deck.deckData, c => Assert.InRange(c.rank, 2, 14));

		CardData[] dealt = deck.GetCards(52);
		Assert.Equal(52, dealt.Select(c => c.cardSuit + "" + c.rank).Distinct().Count());
		// Dealing all 52 must leave deckData empty, so GetCards removes every card it hands out.
		Assert.Empty(deck.deckData);
	}

	[Theory]
	[InlineData("AS KS QS JS TS 2H 3C", PokerHands.RoyalFlush)]
	[InlineData("9H 8H 7H 6H 5H AS AD", PokerHands.StraightFlush)]
	[InlineData("7C 7D 7H 7S 2C 3D 9H", PokerHands.FourOfAKind)]
	[InlineData("KC KD KH 4S 4C 2D 9H", PokerHands.FullHouse)]
	[InlineData("2D 7D 9D JD KD AS AH", PokerHands.Flush)]
	[InlineData("AC 2D 3H 4S 5C 9D KH", PokerHands.Straight)]
	[InlineData("QC QD QH 4S 7C 2D 9H", PokerHands.ThreeOfAKind)]
	[InlineData("QC QD 4H 4S 7C 2D 9H", PokerHands.TwoPair)]
	[InlineData("QC QD 4H 5S 7C 2D 9H", PokerHands.OnePair)]
	[InlineData("QC JD 4H 5S 7C 2D 9H", PokerHands.HighCards)]
	public void EachHandRule(string cards, PokerHands expected)
	{
		TestGame.Start();
		PlayerHand hand = new PlayerHand();
		new GameObject("Deck").AddComponent<Deck>().EvaluateHand(Cards(cards), hand);
		Assert.Equal(expected, hand.pokerHand);
	}

	[Fact]
	public void CompareHandsPaysTheBestHandAndBreaksTiesByHighCard()
	{
		RemoteClient[] remotes = TestGame.AtTable(2);
		Deck deck = GameManager.instance.deck;
		deck.CreateDeck();
		GameManager.instance.ClearCommunityCards();
		// Board 2C 5D 9H JS KD: seat 0 (KC 3D) and seat 1 (KH 8S) both pair kings, and seat 2 (4C
		// 6D) has only high cards.
		GameManager.instance.AddCommunityCards(Cards("2C 5D 9H JS KD"));
		string[] holes = { "KC 3D", "KH 8S", "4C 6D" };
		int[] ids = { PhotonNetwork.player.ID, remotes[0].player.ID, remotes[1].player.ID };
		for (int seat = 0; seat < 3; seat++)
			deck.SortPlayerHandWithCommunityCards(new PlayerHand { hand = Cards(holes[seat]), playerSeatID = seat, photonPlayerID = ids[seat], playerInfo = new UserAccountInfo() });

		deck.CompareHands();
		Engine.Run(0.3f);

		Assert.True(remotes[0].lastShare > 0);
		// Seat 1 beats seat 0 on the 8 kicker against the 3, so only seat 1 shows the winner
		// object.
		Assert.Equal(new[] { 1 }, TestGame.Table.players.Where(p => p.isSeated && p.winnerObject.activeSelf).Select(p => p.seatID));
		// runnerUps is indexed by seat: the losing pair at seat 0 places second and the high-card
		// hand at seat 2 places third.
		Assert.Equal(RunnerUpPrize.Second, PhotonManager.instance.runnerUps[0]);
		Assert.Equal(RunnerUpPrize.Third, PhotonManager.instance.runnerUps[2]);
	}

	[Fact]
	public void TheDeckTravelsThroughItsPhotonView()
	{
		TestGame.AtTable(1);
		Deck deck = GameManager.instance.deck;
		Deck copy = new GameObject("Copy").AddComponent<Deck>();
		copy.gameObject.AddComponent<PhotonView>().observed = copy;

		// Bytes written by a stream in write mode and read back into a second view's stream must
		// reproduce the deck order and the hand dealt to seat 1.
		PhotonStream written = deck.photonView.Serialize(new PhotonStream(true));
		copy.photonView.Serialize(new PhotonStream(false, written.ToArray()));

		Assert.Equal(deck.deckData.Select(c => c.rank + "" + c.cardSuit), copy.deckData.Select(c => c.rank + "" + c.cardSuit));
		Assert.Equal(deck.GetCardDataFromDeck(1).Select(c => c.rank), copy.GetCardDataFromDeck(1).Select(c => c.rank));
	}
}
