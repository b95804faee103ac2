using PlayFab.ClientModels;

/// <summary>
/// One seat's hole cards at the showdown, with the evaluated hand.
/// </summary>
[System.Serializable]
public class PlayerHand
{
	public CardData[] hand;
	public int playerSeatID;
	public int photonPlayerID;
	public UserAccountInfo playerInfo;
	public PokerHands pokerHand;
}
