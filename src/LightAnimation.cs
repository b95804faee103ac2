/*
 * Flashes a UI sprite between two sprites for as long as the object is active, and isBlueLight
 * picks which sprite comes first.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UI2DSprite))]
public class LightAnimation : MonoBehaviour 
{
	private UI2DSprite sprite;
	public Sprite blueSprite;
	public Sprite pinkSprite;
	public bool isBlueLight = false;
	public float delay;

	void Start () 
	{
		sprite = GetComponent<UI2DSprite>();
		StartCoroutine("AnimateSprite");
	}

	private IEnumerator AnimateSprite()
	{
		yield return new WaitForSeconds(delay);
		sprite.sprite2D = isBlueLight ? blueSprite : pinkSprite;

		yield return new WaitForSeconds(delay);
		sprite.sprite2D = isBlueLight ? pinkSprite : blueSprite;

		yield return new WaitForSeconds(delay);
		// Starting a fresh copy of itself keeps the cycle going. Each cycle spans three delays, so
		// the second sprite stays up for two delays and the first for one.
		StartCoroutine("AnimateSprite");
	}
}
