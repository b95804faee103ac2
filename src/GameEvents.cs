/*
 * More game event identifiers. None is value 0, which is the default.
 */
using UnityEngine;

public enum GameEvents {
	None,
	LaunchGame,
	OpenStore,
	InviteFrindsFromMainMenu,
	InviteFrindsFromGame,
	MakePurchase,
	PlayGameMode,
	WonGame,
	OpenDailyReward,
	GameCompleted,
}
