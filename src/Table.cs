using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The seats: one Player per seat, with the free-seat (sit) and invite buttons and the dealer chip
/// spots at the same index.
/// </summary>
public class Table : MonoBehaviour
{
	public List<Player> players = new List<Player>();
	public List<GameObject> availableSeats = new List<GameObject>();
	public List<GameObject> invitableSeats = new List<GameObject>();
	public List<Transform> dealersRef = new List<Transform>();
	public GameObject dealerChipIcon;

	List<Vector3> seatPositions;
	List<Vector3> dealerPositions;

	/// <summary>
	/// The local player's seat, or -1 before they sit.
	/// </summary>
	public int CurrentPlayerIndexInTable()
	{
		return GameManager.instance.player == null ? -1 : GameManager.instance.player.seatID;
	}

	public void HideAllAvailableSeats()
	{
		foreach (GameObject seat in availableSeats)
		{
			seat.SetActive(false);
		}
	}

	/// <summary>
	/// The invite buttons stand on the empty seats other than seatID.
	/// </summary>
	public void ToggleAllInviatableSeats(bool state, int seatID)
	{
		for (int i = 0; i < invitableSeats.Count; i++)
		{
			invitableSeats[i].SetActive(state && i != seatID && !players[i].isSeated);
		}
	}

	/// <summary>
	/// Turns the table so the local player's seat takes the first seat's place, the others
	/// following in order.
	/// </summary>
	public void ReOrderSeatingPosition(int seatID)
	{
		if (seatPositions == null)
		{
			seatPositions = players.ConvertAll(p => p.transform.localPosition);
			dealerPositions = dealersRef.ConvertAll(d => d.localPosition);
		}

		int count = players.Count;
		for (int i = 0; i < count; i++)
		{
			int place = (i - seatID + count) % count;
			players[i].transform.localPosition = seatPositions[place];
			invitableSeats[i].transform.localPosition = seatPositions[place];
			if (i < dealersRef.Count && place < dealerPositions.Count)
			{
				dealersRef[i].localPosition = dealerPositions[place];
			}
		}
	}
}
