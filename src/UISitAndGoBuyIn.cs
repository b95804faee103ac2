/*
 * Shows the Sit&Go buy-in panel, refills its labels from title data each time it is enabled, and
 * reports the player's choice through a static event as it hides itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Sit&Go entry: a fixed buy-in from title data. Listeners receive (play, buy) as with
/// UIHoldemBuyIn: Play sends (true,false), Close sends (false,false).
/// </summary>
public class UISitAndGoBuyIn : MonoBehaviour
{
	public static event Action<bool, bool> OnClosedSitAndGoBuyInPanelEvent;

	public UILabel buyInAmountLabel;
	public UILabel smallBlindBigBlindAmountLabel;
	public UILabel totalPlayerChipsLabel;

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		// Overwrites any earlier choice on every opening, and the label below reads the value
		// back; the big blind shown is twice the small blind, so 50 gives $50/$100.
		PreferenceManager.sitAndGoSelectedMinBuyin = Game.GetTitleDataValue("sitAndGoBuyInAmount");
		int smallBlind = Game.GetTitleDataValue("sitAndGoSmallBlindAmount");

		buyInAmountLabel.text = "$" + PreferenceManager.sitAndGoSelectedMinBuyin;
		smallBlindBigBlindAmountLabel.text = "$" + smallBlind + "/$" + smallBlind * 2;
		totalPlayerChipsLabel.text = "Your Total Account Balance : $" + CurrencyManager.instance.totalPlayerChips;
	}

	public void Play()
	{
		gameObject.SetActive(false);
		if (OnClosedSitAndGoBuyInPanelEvent != null)
		{
			OnClosedSitAndGoBuyInPanelEvent(true, false);
		}
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
		if (OnClosedSitAndGoBuyInPanelEvent != null)
		{
			OnClosedSitAndGoBuyInPanelEvent(false, false);
		}
	}
}
