/*
 * Label text and colour shown for one player action, set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ActionPreset
{
    public PlayerActions actionType;
    public Color actionColor;
    public string actionText;
}
