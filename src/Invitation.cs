/*
 * Holds an invitation's sender, room name and sent time; dump logs the first two.
 */
using UnityEngine;
using Facebook.Unity;

public class Invitation{
	public string senderFbID;
	public string roomName;
	public string sentTime;

	public void dump()
	{
		Debug.Log("Host: "+senderFbID+" RoomName: "+roomName);
	
	}
}
