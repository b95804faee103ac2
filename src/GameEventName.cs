/*
 * Game event names. None, value 0, is the enum's default, and the other members count up from 1 in
 * declaration order.
 */
using UnityEngine;

public enum GameEventName {
	None,
	SitAtTable,
	UpdatePlayerPosAtOthersTable,
	RequestAvailableSeats,
	ResponseToAvailableSeats,
	DestributeCards,
	OnPlayerDisconnected,
	UpdatePlayerType,
	UpdatePlayerCountAtTable,
	/// <summary>
	/// These five round-start members follow the GameRounds order, from PreflopRound to ShowDown.
	/// </summary>
	StartPreFlopRound,
	StartFlopRound,
	StartTurnRound,
	StartRiverRound,
	StartShowDownRound,
	FinishedTurn,
	SetTurn,
	StartTurnTimer,
	OnRoundFinish,
	DrawThreeCommunityCards, 
	DrawFourthCommunityCard,
	DrawFifthCommunityCard,
	SubmitPlayerHand,
	ShowWinner,
	ShowRunnerUpWinners,
	SendChipsToMC,
	UpdateTotalChipsOnTable,
	UpdatePlayerChipsToOthers,
	RestartGame,
}
