/*
 * Unity component holding one public int, editable in the Inspector.
 */
using UnityEngine;

public class IntInput : MonoBehaviour {
	public int val;
}
