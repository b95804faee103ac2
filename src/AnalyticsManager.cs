/*
 * Forwards game events to the Facebook SDK under their enum names and logs each one to the console
 * first; the second overload adds one key and value as the event's parameters. Awake keeps a
 * single instance through SingleManager.Keep.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Sends the game's events to Facebook app events.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	public static AnalyticsManager instance;

	void Awake()
	{
		SingleManager.Keep(ref instance, this);
	}

	public void LogEvent(GameEvents gameEvent)
	{
		Debug.Log("Analytics : " + gameEvent);
		FB.LogAppEvent(gameEvent.ToString());
	}

	public void LogEvent(GameEvents gameEvent, string key, object value)
	{
		Debug.Log("Analytics : " + gameEvent + " " + key + " = " + value);
		FB.LogAppEvent(gameEvent.ToString(), null, new Dictionary<string, object> { { key, value } });
	}
}
