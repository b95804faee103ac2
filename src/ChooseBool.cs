/*
 * Unity component holding one public bool flag labeled by a ChooseBoolType, both editable in the
 * Inspector.
 */
using UnityEngine;

public enum ChooseBoolType{
	gproc,
	gone,
	clear,
	illuzii,
	onetravka,
	invis,
	noityouri,
	pupa,
	miner,
	cover,
	teleport,
	clue,
	zero,
	forred,
	tree,
	miror,
	waterT,
	ambush,
	wood,
}


public class ChooseBool : MonoBehaviour {
	public ChooseBoolType type;
	public bool state;
}
