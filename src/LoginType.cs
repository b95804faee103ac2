/// <summary>
/// None is 0, so an empty saved login type reads as None.
/// </summary>
public enum LoginType {
	None,
	Guest,
	Facebook,
}
