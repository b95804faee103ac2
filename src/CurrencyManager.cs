using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The player's chips: totalPlayerChips is the account balance (a PlayFab virtual currency) and
/// playerChips the chips brought to the table.
/// </summary>
public class CurrencyManager : MonoBehaviour
{
	public const string CHIPS_CURRENCY = "CH";

	public static CurrencyManager instance;
	public static event Action<int> OnPlayerChipsUpdatedEvent;
	public static event Action<int> OnPlayerTotalChipsUpdatedEvent;

	int _playerChips;
	int _totalPlayerChips;

	public int playerChips
	{
		get { return _playerChips; }
		set
		{
			_playerChips = value;
			if (OnPlayerChipsUpdatedEvent != null) OnPlayerChipsUpdatedEvent(value);
		}
	}

	public int totalPlayerChips
	{
		get { return _totalPlayerChips; }
		set
		{
			_totalPlayerChips = value;
			if (OnPlayerTotalChipsUpdatedEvent != null) OnPlayerTotalChipsUpdatedEvent(value);
		}
	}

	void Awake()
	{
		SingleManager.Keep(ref instance, this);
	}

	public void FetchTotalChips()
	{
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), (result) =>
		{
			totalPlayerChips = result.VirtualCurrency[CHIPS_CURRENCY];
		}, OnError);
	}

	/// <summary>
	/// Credits the account; the label follows once the server answers with the new balance.
	/// </summary>
	public void AddChips(int amount)
	{
		Debug.Log("AddChips : " + amount);
		PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = CHIPS_CURRENCY, Amount = amount }, (result) =>
		{
			totalPlayerChips = result.Balance;
		}, OnError);
	}

	/// <summary>
	/// Moves the buy-in from the account to the table.
	/// </summary>
	public void TakeChipsForGame(int amount)
	{
		PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = CHIPS_CURRENCY, Amount = amount }, (result) =>
		{
			totalPlayerChips = result.Balance;
			playerChips = amount;
		}, OnError);
	}

	/// <summary>
	/// Moves what is left at the table back to the account.
	/// </summary>
	public void ReturnChipsFromGame()
	{
		if (playerChips > 0)
		{
			AddChips(playerChips);
		}
		playerChips = 0;
	}

	void OnError(PlayFabError error)
	{
		Debug.LogError("CurrencyManager : " + error.ErrorMessage);
	}
}
