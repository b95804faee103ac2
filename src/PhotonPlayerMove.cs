/// <summary>
/// One move at the table as it travels between clients; actionType is the PlayerActions name.
/// </summary>
[System.Serializable]
public class PhotonPlayerMove
{
	public int seatID;
	public string actionType;
	public int chips;

	public PhotonPlayerMove(int seatID, PlayerActions action, int chips)
	{
		this.seatID = seatID;
		this.actionType = action.ToString();
		this.chips = chips;
	}
}
