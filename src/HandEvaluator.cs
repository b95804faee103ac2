/*
 * Checks a player's cards from the strongest hand kind down and returns the first kind that
 * matches. It writes that kind, with a HighCard score, into the caller's HandValue. The flush
 * group and the rank groups are found once and reused by later checks, and Set picks the deciding
 * ranks and kickers and packs them into the score.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Finds the best five-card poker hand among a player's hole cards and the community cards.
/// </summary>
public class HandEvaluator
{
	CardData[] cards;
	PlayerHand playerHand;

	public HandEvaluator(CardData[] sortedHand, PlayerHand playerHand)
	{
		this.cards = sortedHand;
		this.playerHand = playerHand;
	}

	public PokerHands EvaluateHand(ref HandValue handValue)
	{
		// The first suit holding five or more cards; only its ranks are tested for a straight, so
		// a straight flush needs all five cards in that suit.
		var flush = cards.GroupBy(c => c.cardSuit).FirstOrDefault(g => g.Count() >= 5);
		if (flush != null)
		{
			int top = StraightTop(flush.Select(c => c.rank));
			if (top == 14) return Set(ref handValue, PokerHands.RoyalFlush, new[] { 14 }, 0);
			if (top > 0) return Set(ref handValue, PokerHands.StraightFlush, new[] { top }, 0);
		}

		// Largest group first, with the higher rank breaking ties, so two sets of three make a
		// full house with the lower set as the pair.
		var groups = cards.GroupBy(c => c.rank).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
		int first = groups[0].Count();
		int second = groups.Count > 1 ? groups[1].Count() : 0;

		if (first == 4) return Set(ref handValue, PokerHands.FourOfAKind, new[] { groups[0].Key }, 1);
		if (first == 3 && second >= 2) return Set(ref handValue, PokerHands.FullHouse, new[] { groups[0].Key, groups[1].Key }, 0);
		if (flush != null) return Set(ref handValue, PokerHands.Flush, flush.Select(c => c.rank).OrderByDescending(r => r).Take(5).ToArray(), 0);

		int straight = StraightTop(cards.Select(c => c.rank));
		if (straight > 0) return Set(ref handValue, PokerHands.Straight, new[] { straight }, 0);
		if (first == 3) return Set(ref handValue, PokerHands.ThreeOfAKind, new[] { groups[0].Key }, 2);
		if (first == 2 && second == 2) return Set(ref handValue, PokerHands.TwoPair, new[] { groups[0].Key, groups[1].Key }, 1);
		if (first == 2) return Set(ref handValue, PokerHands.OnePair, new[] { groups[0].Key }, 3);
		return Set(ref handValue, PokerHands.HighCards, new int[0], 5);
	}

	/// <summary>
	/// The top rank of the highest five in a row, with the ace also low (A-2-3-4-5 tops at 5); 0 if none.
	/// </summary>
	static int StraightTop(IEnumerable<int> ranks)
	{
		var set = new HashSet<int>(ranks);
		if (set.Contains(14)) set.Add(1);
		for (int top = 14; top >= 5; top--)
		{
			if (Enumerable.Range(top - 4, 5).All(set.Contains)) return top;
		}
		return 0;
	}

	PokerHands Set(ref HandValue handValue, PokerHands hand, int[] deciding, int kickers)
	{
		// Kickers are the highest ranks not among the deciding ones: a pair of tens with 14, 9 and
		// 7 scores ((10*15+14)*15+9)*15+7 = 37042.
		var order = deciding.Concat(cards.Select(c => c.rank).Where(r => !deciding.Contains(r)).OrderByDescending(r => r).Take(kickers));
		handValue.hand = hand;
		handValue.HighCard = order.Aggregate(0, (score, rank) => score * 15 + rank);
		return hand;
	}
}
