/*
 * Holds the action presets set in the inspector and looks one up by the name of its PlayerActions
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerActionsPreset : MonoBehaviour
{
    public List<ActionPreset> actionPresets = new List<ActionPreset>();

	// Use this for initialization
	void Start ()
    {
		
	}
	
    /// <summary>
    /// Matches the enum name exactly, case included, and returns null when no preset matches.
    /// </summary>
    public ActionPreset GetActionData(string actionType)
    {
        ActionPreset preset = new ActionPreset();
        preset = actionPresets.Find(c => c.actionType.ToString() == actionType);
        return preset;
    }

}
