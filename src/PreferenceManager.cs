using UnityEngine;

/// <summary>
/// The player's saved choices, kept in PlayerPrefs.
/// </summary>
public static class PreferenceManager
{
	public static string loginType
	{
		get { return PlayerPrefs.GetString("loginType"); }
		set { PlayerPrefs.SetString("loginType", value); }
	}

	public static bool isLoggedIn
	{
		get { return PlayerPrefs.GetInt("isLoggedIn") == 1; }
		set { PlayerPrefs.SetInt("isLoggedIn", value ? 1 : 0); }
	}

	/// <summary>
	/// Until the player picks one, the Hold'em buy-in is the table minimum.
	/// </summary>
	public static int holdemSelectedMinBuyin
	{
		get { return PlayerPrefs.GetInt("holdemSelectedMinBuyin", Game.holdemMinBuyIn); }
		set { PlayerPrefs.SetInt("holdemSelectedMinBuyin", value); }
	}

	public static int sitAndGoSelectedMinBuyin
	{
		get { return PlayerPrefs.GetInt("sitAndGoSelectedMinBuyin"); }
		set { PlayerPrefs.SetInt("sitAndGoSelectedMinBuyin", value); }
	}

	public static int shootOutSelectedMinBuyin
	{
		get { return PlayerPrefs.GetInt("shootOutSelectedMinBuyin"); }
		set { PlayerPrefs.SetInt("shootOutSelectedMinBuyin", value); }
	}

	public static int shootOutWinCount
	{
		get { return PlayerPrefs.GetInt("shootOutWinCount"); }
		set { PlayerPrefs.SetInt("shootOutWinCount", value); }
	}
}
