/*
 * Checks Game.isConnectedToInternet every five seconds after a one-second delay, showing this
 * banner when offline and flattening it when online.
 */
using UnityEngine;

public class UINetworkCheck : MonoBehaviour 
{
	void Start()
	{
		InvokeRepeating("CheckForNetwork",1f,5f);
	}

	void CheckForNetwork()
	{
		if(!Game.isConnectedToInternet)
		{
			TweenUI(true);
		}
		else
		{
			TweenUI(false);
		}
	}

	void TweenUI(bool show)
	{
		this.transform.scaleTo(0.5f,show ? Vector3.one : new Vector3(1,0,1), false);
	}
}
