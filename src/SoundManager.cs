using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds; clips holds one clip per AudioClips member, in the enum's order.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource audioSource;
	public List<AudioClip> clips = new List<AudioClip>();

	void Awake()
	{
		SingleManager.Keep(ref instance, this);
	}

	public void PlaySound(AudioClips clip)
	{
		audioSource.PlayOneShot(clips[(int)clip]);
	}
}
