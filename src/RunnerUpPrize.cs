/*
 * Runner-up prize places below the winner: Second is 0 and Third is 1.
 */
using UnityEngine;

public enum RunnerUpPrize {
	Second,
	Third
}
