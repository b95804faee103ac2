/// <summary>
/// Betting rounds in play order, preflop through showdown, after None at 0.
/// </summary>
public enum GameRounds {
	None,
	PreflopRound,
	FlopRound,
	TurnRound,
	RiverRound,
	ShowDown,
}
