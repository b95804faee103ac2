/*
 * Delegate type for timer-tick callbacks, which receive an int count of seconds.
 */
using UnityEngine;

public delegate void OnTimerTick(int secs);
