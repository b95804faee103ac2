/// <summary>
/// The two cards the master client dealt to one seat.
/// </summary>
[System.Serializable]
public class DistributedCards
{
	public int seatID;
	public int photonPlayerID;
	public CardData[] hand;
}
