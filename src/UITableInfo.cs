using UnityEngine;

/// <summary>
/// The table information panel of the in-game overlay.
/// </summary>
public class UITableInfo : MonoBehaviour
{
}
