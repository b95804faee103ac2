/// <summary>
/// Settings entry kinds. None is the default value 0, and the others count up from 1.
/// </summary>
public enum SettingsType {
    None,
    FacebookConnect,
    AccountInfo,
    HandRanks,
    HandStrengthMeter,
    CustomerSupportAndLegal,
}
