// Stand-in for the Unity engine (UnityEngine): logging, preferences, input, physics queries, renderers, assets,
// the application and scene management.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in memory for the life of the process, so a restart through Engine.Reset keeps them.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public enum KeyCode { None, Escape, Return, Space }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		/// <summary>Host: the key is released during the next frame.</summary>
		public static void Release(KeyCode key) { keysUp.Add(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public class Collider : Component { public bool enabled = true; }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public static class Physics
	{
		/// <summary>Every enabled collider of an active object whose sphere (or centre point) reaches into the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled &&
				Vector3.Distance(c.transform.position, position) <= radius + (c is SphereCollider s ? s.radius : 0)).ToArray();
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.deltaTime : 1;
			float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? mass : 1;
			velocity = velocity + force * (dt / m);
		}
	}

	public class Sprite : Object { }
	public class Texture : Object { public int width = 1, height = 1; }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class AudioClip : Object { }
	public class Material : Object
	{
		public int renderQueue = 3000;
		public Material() { }
		public Material(Material source) { name = source.name + " (Instance)"; renderQueue = source.renderQueue; }
	}

	public class SpriteRenderer : Component
	{
		Material instance;
		public Sprite sprite;
		public Color color = Color.white;
		public Material sharedMaterial = new Material { name = "Sprites-Default" };
		/// <summary>The first read clones the shared material, so changes touch this renderer alone.</summary>
		public Material material { get { return instance ?? (instance = sharedMaterial = new Material(sharedMaterial)); } }
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("Audio: " + (clip ? clip.name : "none")); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Host: set it to take the device off the network.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Engine.activeScene; } }
		public static void LoadLevel(string name) { Engine.LoadScene(name); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
	}

	public static class SystemInfo { public static string deviceUniqueIdentifier = "device-" + Environment.MachineName; }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen { public static int sleepTimeout; }
	public static class Gizmos { public static void DrawSphere(Vector3 center, float radius) { } }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; }
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
		public static void LoadScene(string name) { Engine.LoadScene(name); }
	}
}
