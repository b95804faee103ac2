using UnityEngine;

/// <summary>
/// Empty behaviour: Start and Update do nothing.
/// </summary>
public class Poker : MonoBehaviour 
{
	// Called when this script instance initializes
	private void Start()
	{
	}

	// Called once per frame
	private void Update()
	{
	}
}
