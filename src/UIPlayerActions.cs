/*
 * Shows the betting buttons for the local player's turn and sends the chosen action and amount to
 * PhotonManager.OnPlayerChoseAction. Each Show method first hides every button, then enables the
 * set that fits the previous action and the player's chips, stores the amount to match in
 * previousPlayerChipsSpent and repositions the grid. Raising takes two steps: ChooseRaise opens a
 * slider bounded by that amount and the player's chips, the slider or the held plus and minus
 * buttons move denormalizedVal, and ConfirmRaise sends it. Each method that sends an action then
 * hides all buttons.
 */
using UnityEngine;

public class UIPlayerActions : MonoBehaviour {

	public UIGrid grid;
	public GameObject callObject;
	public GameObject checkObject;
	public GameObject raiseObject;
	public GameObject allInObject;
	public GameObject foldObject;

	public UISlider raiseSlider;
	public UILabel	sliderStep1Val;
	public UILabel	sliderStep2Val;
	public UILabel	sliderStep3Val;
	public UILabel	sliderAmountLabel;

	public GameObject raiseButton;
	public GameObject raiseConfirmButton;

	public UILabel	callLabel;
	public UILabel	AllInLabel;

	/// <summary>
	/// Amount shown on the call button and sent with Call, Check and Fold; ChooseRaise also uses it
	/// as the lower bound of a raise.
	/// </summary>
	public int		previousPlayerChipsSpent = 0;
	/// <summary>
	/// Raise amount currently picked, kept within minRaise to maxRaise.
	/// </summary>
	int				denormalizedVal;
	int 			maxRaise = 0;
	int 			minRaise = 0;

	bool 			pressedIncrementButton;
	bool 			pressedDecrementButton;
	
	void Start () 
	{
		HideAllButtons();
	}

	public void HideAllButtons()
	{
		callObject.SetActive(false);
		checkObject.SetActive(false);
		raiseObject.SetActive(false);
		allInObject.SetActive(false);
		foldObject.SetActive(false);
		raiseButton.SetActive(false);
		raiseConfirmButton.SetActive(false);
		raiseSlider.gameObject.SetActive(false);
	}
	
	public void ShowCallRaiseFold(int prevPlayerChipsSpent)
	{
		HideAllButtons();
		callObject.SetActive(true);
		raiseObject.SetActive(true);
		raiseButton.SetActive(true);
		raiseConfirmButton.SetActive(false);
		foldObject.SetActive(true);
		
		callLabel.text = prevPlayerChipsSpent.ToString();
		
		grid.repositionNow = true;
		grid.Reposition();
		previousPlayerChipsSpent = prevPlayerChipsSpent;
	}
	
	public void ShowCheckRaiseFold(int prevPlayerChipsSpent)
	{
		HideAllButtons();
		checkObject.SetActive(true);

		previousPlayerChipsSpent = prevPlayerChipsSpent;

		// Raise is offered only when the player holds more chips than the amount already spent.
		if(CurrencyManager.instance.playerChips > prevPlayerChipsSpent)
		{
			raiseObject.SetActive(true);
			raiseButton.SetActive(true);
			raiseConfirmButton.SetActive(false);
		}
		foldObject.SetActive(true);
		
		grid.repositionNow = true;
		grid.Reposition();
	}

	public void ShowAvailableActions(int prevPlayerChipsSpent, PlayerActions PrevPlayerAction)
	{
		HideAllButtons();

		callLabel.text = prevPlayerChipsSpent.ToString();

		switch(PrevPlayerAction)
		{
		case PlayerActions.None:
			break;
		case PlayerActions.Call:
		case PlayerActions.Raise:
		case PlayerActions.AllIn:
			Debug.Log("Prev Player Did all in "+ prevPlayerChipsSpent + " My Chips : " +CurrencyManager.instance.playerChips);
			// With more chips than the amount to match, the player can call or raise; with the
			// same or fewer chips, only all-in with the whole stack and fold remain.
			if(CurrencyManager.instance.playerChips > prevPlayerChipsSpent)
			{
				callObject.SetActive(true);					
				raiseObject.SetActive(true);
				raiseButton.SetActive(true);
				raiseConfirmButton.SetActive(false);
			}
			else
			{
				allInObject.SetActive(true);
				AllInLabel.text = CurrencyManager.instance.playerChips.ToString();
			}
			foldObject.SetActive(true);
			break;
		case PlayerActions.Fold:
			callObject.SetActive(true);			
			raiseObject.SetActive(true);
			raiseButton.SetActive(true);
			raiseConfirmButton.SetActive(false);
			foldObject.SetActive(true);
			break;
		case PlayerActions.Check:
			checkObject.SetActive(true);
			raiseObject.SetActive(true);
			raiseButton.SetActive(true);
			raiseConfirmButton.SetActive(false);
			foldObject.SetActive(true);
			break;
		// The blind and None cases show no buttons; only the grid is repositioned.
		case PlayerActions.SmallBlind:
			break;
		case PlayerActions.BigBlind:
			break;
		default:
			break;
		}

		grid.repositionNow = true;
		grid.Reposition();
		previousPlayerChipsSpent = prevPlayerChipsSpent;
	}
	
	public void ChooseCall()
	{
		PhotonManager.instance.OnPlayerChoseAction(PlayerActions.Call, previousPlayerChipsSpent);
		HideAllButtons();
	}
	
	public void ChooseCheck()
	{
		Debug.Log("Chose Action Check : "+ previousPlayerChipsSpent);
		PhotonManager.instance.OnPlayerChoseAction(PlayerActions.Check, previousPlayerChipsSpent);
		HideAllButtons();
	}
	
	public void ChooseRaise()
	{		
		// The slider resets to its left end, which matches denormalizedVal being set to minRaise
		// below.
		raiseSlider.value = 0;
		raiseSlider.gameObject.SetActive(true);		
		raiseButton.SetActive(false);
		raiseConfirmButton.SetActive(true);
		
		maxRaise = CurrencyManager.instance.playerChips;
		minRaise = previousPlayerChipsSpent;
		
		// With nothing to match, the minimum raise becomes two small blinds; for example, a small
		// blind of 10 gives 20.
		if(minRaise == 0)
		{
			minRaise = Game.smallBlindAmount * 2;
		}

		denormalizedVal = minRaise;

		sliderAmountLabel.text = "$ "+ minRaise;

		// The chip difference is divided as integers before conversion; for example, 1000 chips
		// and a minimum of 20 give 980 / 4 = 245, labelled 245, 490 and 735.
		float step1 = (maxRaise - minRaise) /4;
	
		sliderStep1Val.text = "$ " + FormatNumber(step1);
		sliderStep2Val.text = "$ " + FormatNumber(step1 * 2);
		sliderStep3Val.text = "$ " + FormatNumber(step1 * 3);
	}
	
	public void ChooseAllIn()
	{		
		int allinVal = CurrencyManager.instance.playerChips;
		PhotonManager.instance.OnPlayerChoseAction(PlayerActions.AllIn, allinVal);
		HideAllButtons();
	}
	
	public void ChooseFold()
	{
		Debug.Log("Chose Action Fold : "+ previousPlayerChipsSpent);
		PhotonManager.instance.OnPlayerChoseAction(PlayerActions.Fold, previousPlayerChipsSpent);
		HideAllButtons();
	}

	/// <summary>
	/// Abbreviates amounts for the step labels: 999 stays 999, 12345 becomes 12.3K, and 250000
	/// recurses on 250 and appends K, giving 250K.
	/// </summary>
	static string FormatNumber(float num)
	{
		if(num >= 100000)
			return FormatNumber(num/1000) + "K";
		
		if(num >= 10000)
			return (num/1000D).ToString("0.#") + "K";
		
		if(num >= 1000)
			return (num/1000D).ToString("0.#") + "K";
		
		return num.ToString("#,0");
	}

	void HandleRaise(float normalizedVal)
	{
		// Maps the slider's 0 to 1 range linearly onto the raise bounds, then clamps the result;
		// for example, 0.5 with bounds 20 and 1000 gives 0.5 * 980 + 20 = 510.
		denormalizedVal = Mathf.RoundToInt(Mathf.Abs(normalizedVal * (maxRaise-minRaise) + minRaise));
		denormalizedVal = Mathf.Clamp(denormalizedVal,minRaise,maxRaise);
		
		sliderAmountLabel.text = "$ "+denormalizedVal;
		
		float percentAmount = ((float)denormalizedVal );
	}

	public void UpdateRaiseValue(float val)
	{
		HandleRaise(val);
	}

	/// <summary>
	/// Holding a plus or minus button changes the raise by one chip every frame until the release
	/// callback clears the flag.
	/// </summary>
	void Update()
	{
		if(pressedIncrementButton)
		{
			Increase();
		}

		if(pressedDecrementButton)
		{
			Decrease();
		}
	}

	public void IncrementRaisePressed()
	{
		pressedIncrementButton = true;
	}

	public void IncrementRaiseReleased()
	{
		pressedIncrementButton = false;
	}

	public void DecrementRaisePressed()
	{
		pressedDecrementButton = true;
	}

	public void DecrementRaiseReleased()
	{
		pressedDecrementButton = false;
	}

	void Increase()
	{	
		denormalizedVal ++;
		denormalizedVal = Mathf.Clamp(denormalizedVal,minRaise,maxRaise);
		
		// Moves the slider to match the new amount, the inverse of the mapping in HandleRaise.
		raiseSlider.value = ((float)(denormalizedVal - minRaise)/(float)(maxRaise - minRaise));
		
		sliderAmountLabel.text = "$ "+denormalizedVal;
	}

	void Decrease()
	{		
		denormalizedVal --;
		denormalizedVal = Mathf.Clamp(denormalizedVal,minRaise,maxRaise);
	
		raiseSlider.value = ((float)(denormalizedVal - minRaise)/(float)(maxRaise - minRaise));		
		sliderAmountLabel.text = "$ "+denormalizedVal;
	}

	public void ConfirmRaise()
	{
		// Choosing exactly the whole stack is sent as AllIn rather than Raise.
		if(denormalizedVal == CurrencyManager.instance.playerChips)
		{
			PhotonManager.instance.OnPlayerChoseAction(PlayerActions.AllIn, denormalizedVal);
		}
		else
		{
			PhotonManager.instance.OnPlayerChoseAction(PlayerActions.Raise, denormalizedVal);
		}
		HideAllButtons();	
	}
}
