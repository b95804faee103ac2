using UnityEngine;

/// <summary>
/// MonoBehaviour holding a public speed value set in the Inspector.
/// </summary>
public class SmoothRotate : MonoBehaviour {
    public float speed;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
