using System;
using UnityEngine;

/// <summary>
/// ShootOut entry: the buy-in of the round the player has reached. Listeners receive (play, buy)
/// as with UIHoldemBuyIn: Play sends (true,false), Close sends (false,false).
/// </summary>
public class UIShootOutBuyIn : MonoBehaviour
{
	public static event Action<bool, bool> OnClosedShootOutBuyInPanelEvent;

	public UILabel roundLabel;
	public UILabel buyInAmountLabel;
	public UILabel smallBlindBigBlindAmountLabel;
	public UILabel totalPlayerChipsLabel;

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		int smallBlind = Game.GetTitleDataValue("shootOutSmallBlindAmount");

		roundLabel.text = "ROUND " + (PreferenceManager.shootOutWinCount + 1);
		buyInAmountLabel.text = "$" + PreferenceManager.shootOutSelectedMinBuyin;
		smallBlindBigBlindAmountLabel.text = "$" + smallBlind + "/$" + smallBlind * 2;
		totalPlayerChipsLabel.text = "Your Total Account Balance : $" + CurrencyManager.instance.totalPlayerChips;
	}

	public void Play()
	{
		gameObject.SetActive(false);
		if (OnClosedShootOutBuyInPanelEvent != null)
		{
			OnClosedShootOutBuyInPanelEvent(true, false);
		}
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
		if (OnClosedShootOutBuyInPanelEvent != null)
		{
			OnClosedShootOutBuyInPanelEvent(false, false);
		}
	}
}
