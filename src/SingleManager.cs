using UnityEngine;

/// <summary>
/// The managers live across scenes: the first of each kind stays, and a copy brought by a later
/// scene load removes itself.
/// </summary>
public static class SingleManager
{
	public static bool Keep<T>(ref T instance, T self) where T : MonoBehaviour
	{
		if (instance != null && instance != self)
		{
			Object.Destroy(self.gameObject);
			return false;
		}
		instance = self;
		Object.DontDestroyOnLoad(self.gameObject);
		return true;
	}
}
