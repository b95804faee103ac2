/*
 * Throws chip prefabs up from the world origin when the scene starts. For each of particleCount
 * rounds it spawns a green, a red and a black chip in turn, each after its own random wait of
 * 0.1–0.3 s. The chips get upward impulses of 10, 7 and 5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ChipsParticle : MonoBehaviour 
{
	public GameObject greenChip;
	public GameObject redChip;
	public GameObject blackChip;
	public int particleCount;

	private List<GameObject> greenChips = new List<GameObject>();
	private List<GameObject> redChips = new List<GameObject>();
	private List<GameObject> blackChips = new List<GameObject>();

	// Use this for initialization
	void Start () {
		Emit();
	}

	public void Emit()
	{
		StartCoroutine("EmitNow");
	}

	private IEnumerator EmitNow()
	{
		for(int i=0;i<particleCount;i++)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.3f));
			// Each chip prefab needs a Rigidbody. With particleCount 4, twelve chips spawn over
			// roughly 1.2–3.6 s. Calling Emit again runs another sequence alongside this one.
			GameObject gChip = Instantiate(greenChip,Vector3.zero,Quaternion.identity) as GameObject;
			gChip.GetComponent<Rigidbody>().AddForce(Vector3.up * 10f, ForceMode.Impulse);
			greenChips.Add(gChip);

			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.3f));
			GameObject rChip = Instantiate(redChip,Vector3.zero,Quaternion.identity) as GameObject;
			rChip.GetComponent<Rigidbody>().AddForce(Vector3.up * 7f, ForceMode.Impulse);
			redChips.Add(rChip);

			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.3f));
			GameObject bChip = Instantiate(blackChip,Vector3.zero,Quaternion.identity) as GameObject;
			bChip.GetComponent<Rigidbody>().AddForce(Vector3.up * 5f, ForceMode.Impulse);
			blackChips.Add(bChip);
		}
	}
}
