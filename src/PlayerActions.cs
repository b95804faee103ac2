/// <summary>
/// Player betting actions. None is 0, and the two blind posts come last.
/// </summary>
public enum PlayerActions {
	None,
	Call,
	Raise,
	Fold,
	Check,
	AllIn,
	SmallBlind,
	BigBlind,
}
