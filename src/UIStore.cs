using UnityEngine;

/// <summary>
/// The chip store panel; UIMainMenu opens and closes it.
/// </summary>
public class UIStore : MonoBehaviour
{
}
