/*
 * Delegate type for timer-finish callbacks, which receive an int count of seconds.
 */
using UnityEngine;

public delegate void OnTimerFinished(int secs);
