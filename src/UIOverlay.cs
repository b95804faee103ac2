/*
 * Drives the in-game overlay's level display and its quit and invite prompts. While enabled it
 * copies XP updates into the level slider and label, and on Start it requests level data for the
 * player's XP. Escape asks for confirmation and, on yes, disconnects from Photon. The invite panel
 * opens only when Facebook is initialized; otherwise a timed alert is shown.
 */
using UnityEngine;

public class UIOverlay : MonoBehaviour {

	public UIPlayerActions uiPlayerActions;
	public UITableInfo uiTableInfo;
	public UIInviteToGamePanel uiInvitePanel;

	public UIHoldemBuyIn				holdemBuyInPanel;
	public UISitAndGoBuyIn				sitAndGoBuyInPanel;
	public UIShootOutBuyIn				shootOutBuyInPanel;

	public UISlider						profileLevelSlider;
	public UILabel						profileLevelLabel;

	void OnEnable()
	{
		Game.OnPlayerXPUpdatedEvent += OnPlayerXPUpdated;
	}
	
	void OnDisable()
	{
		Game.OnPlayerXPUpdatedEvent  -= OnPlayerXPUpdated;
	}

	void OnPlayerXPUpdated( int level, float normalizedXP )
	{
		profileLevelSlider.value = normalizedXP;
		profileLevelLabel.text = level.ToString();
		
	}

	void Start () 
	{
		EDrivenTimer timer = new EDrivenTimer (new OnTimerTick (OnTimerTick));

		Game.GetLevelData(PlayFabManager.instance.playerXP);

	}

	void OnTimerTick( int sec )
	{
		int minutes = Mathf.FloorToInt(sec / 60F); 
		int seconds = Mathf.FloorToInt(sec - minutes * 60);
		string niceTime = string.Format("{0:0}:{1:00}", minutes, seconds);
	}
	
	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{			
			QuitGame();
		}
	}

	public void QuitGame()
	{
		DialogBox.Show("Alert","Are you sure you want to quit ?", "Yes", "No",new Dialog.Callback(QuitDialogCallBack));
	}
	
	/// <summary>
	/// Quitting from a table disconnects from Photon rather than calling Application.Quit as the
	/// main menu does.
	/// </summary>
	void QuitDialogCallBack(bool yes)
	{
		if (yes) 
		{
			PhotonManager.instance.DisconnectFromPhoton(true);
		}
	}

	public void ShowInvitePanel()
	{
		if(FacebookManager.isInitialized)
		{
			AnalyticsManager.instance.LogEvent(GameEvents.InviteFrindsFromGame);
			uiInvitePanel.ShowInvitePanel();
		}
		else
		{
			// The alert's callback does nothing, so the dialog only informs the player.
			DialogBox.Show("Alert","Please switch to Facebook account to invite friends", "OK", AlertCallback, false, 2.0f );
		}
	}

	void AlertCallback(bool response)
	{
		
	}
}
