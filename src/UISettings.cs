using UnityEngine;

/// <summary>
/// The settings screen; its pages are listed in SettingsType.
/// </summary>
public class UISettings : MonoBehaviour
{
	public GameObject settingsPanel;

	public void ShowPanel()
	{
		settingsPanel.SetActive(true);
	}

	public void ClosePanel()
	{
		settingsPanel.SetActive(false);
	}
}
