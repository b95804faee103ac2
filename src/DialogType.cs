/// <summary>
/// The three modes of the Dialog panel.
/// </summary>
public enum DialogType {
	None,
	Ok,
	YesNo,
	Loading,
}
