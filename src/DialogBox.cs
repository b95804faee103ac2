using UnityEngine;

/// <summary>
/// Shows the scene's Dialog from anywhere.
/// </summary>
public static class DialogBox
{
	static Dialog dialog
	{
		get { return Object.FindObjectOfType<Dialog>(); }
	}

	public static void Show(string title, string body, string yesText, string noText, Dialog.Callback callback)
	{
		Dialog d = dialog;
		d.callback = callback;
		d.Show(title, body, yesText, noText);
		d.CancelInvoke("HideDialog");
	}

	/// <summary>
	/// An OK message; with closeAfter above zero the dialog hides itself after that many seconds.
	/// </summary>
	public static void Show(string title, string body, string okText, Dialog.Callback callback, bool autoClose, float closeAfter)
	{
		Dialog d = dialog;
		d.callback = callback;
		d.Show(title, body, okText, autoClose);
		d.CancelInvoke("HideDialog");
		if (closeAfter > 0)
		{
			d.Invoke("HideDialog", closeAfter);
		}
	}
}
