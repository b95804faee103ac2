/// <summary>
/// None is 0, so a default or unassigned PlayerType value reads as None.
/// </summary>
public enum PlayerType {
	None,
	SmallBet,
	BigBet,
	Player,
}
