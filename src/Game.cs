using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Game-wide state shared between the menu and the table, and the small helpers both use.
/// </summary>
public static class Game
{
	public static event Action<int, float> OnPlayerXPUpdatedEvent;

	public static GameModes selecetdGameMode;
	public static int smallBlindAmount;
	public static int holdemMinBuyIn;
	public static int holdemMaxBuyIn;
	public static int playerChipsForGame;
	public static string roomName;

	public static int shootOutFirstRoundFirstPrice;
	public static int shootOutSecondRoundFirstPrice;
	public static int shootOutThirdRoundFirstPrice;
	public static int slotsBaseRewardAmount;

	public static bool isConnectedToInternet
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// A title data value as a number; a missing or non-numeric value reads as 0.
	/// </summary>
	public static int GetTitleDataValue(string key)
	{
		string value;
		int result;
		PlayFabManager.instance.titleData.TryGetValue(key, out value);
		int.TryParse(value, out result);
		return result;
	}

	/// <summary>
	/// Every xpPerLevel points (title data) is one level, starting at level 1; the event carries
	/// the level and the progress into it, 0..1.
	/// </summary>
	public static void GetLevelData(int xp)
	{
		int xpPerLevel = Mathf.Max(1, GetTitleDataValue("xpPerLevel"));
		int level = xp / xpPerLevel + 1;
		float normalizedXP = (xp % xpPerLevel) / (float)xpPerLevel;
		if (OnPlayerXPUpdatedEvent != null)
		{
			OnPlayerXPUpdatedEvent(level, normalizedXP);
		}
	}

	public static PlayerActions GetPlayerActionFromString(string action)
	{
		return (PlayerActions)Enum.Parse(typeof(PlayerActions), action);
	}

	public static LoginType GetLoginTypeFromString(string type)
	{
		LoginType result;
		return Enum.TryParse(type, out result) ? result : LoginType.None;
	}

	public static byte[] ObjectToByteArray(object obj)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			new BinaryFormatter().Serialize(ms, obj);
			return ms.ToArray();
		}
	}

	public static object ByteArrayToObject(byte[] bytes)
	{
		using (MemoryStream ms = new MemoryStream(bytes))
		{
			return new BinaryFormatter().Deserialize(ms);
		}
	}
}
