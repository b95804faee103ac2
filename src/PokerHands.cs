/// <summary>
/// Hand ranks in rising poker strength, so HighCards (1) through RoyalFlush (10) compare by
/// strength.
/// </summary>
public enum PokerHands {
	None,
	HighCards,
	OnePair,
	TwoPair,
	ThreeOfAKind,
	Straight,
	Flush,
	FullHouse,
	FourOfAKind,
	StraightFlush,
	RoyalFlush
}
