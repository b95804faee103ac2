/*
 * Game mode identifiers. None is 0, the default value of an unassigned enum field.
 */
using UnityEngine;

public enum GameModes {
	None,
	Holdem,
	SitAndGo,
	ShootOut,
}
