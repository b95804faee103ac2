/// <summary>
/// The four card suits, Club through Spade, with implicit values 0 to 3.
/// </summary>
public enum CardSuit {
	Club,
	Diamond,
	Heart,
	Spade,
}
