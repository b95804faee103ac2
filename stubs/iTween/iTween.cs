// Stand-in for iTween: ShakePosition adds a component that jolts the object about its place, then puts it back.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 origin, amount;
	float remaining;

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		var t = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		if (t.remaining <= 0) t.origin = target.transform.localPosition;
		t.amount = amount; t.remaining = time;
	}

	void Update()
	{
		if (remaining <= 0) return;
		remaining -= Time.deltaTime;
		transform.localPosition = remaining <= 0 ? origin : origin + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z));
	}

	public bool isShaking { get { return remaining > 0; } }
}
