/// <summary>
/// The evaluated hand and its HighCard score: the hand's deciding ranks, then its kickers, packed
/// base 15, so a larger HighCard wins between two hands of the same kind.
/// </summary>
[System.Serializable]
public class HandValue
{
	public PokerHands hand;
	public int HighCard;
}
