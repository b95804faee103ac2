// Stand-in for NGUI, the UI library: widgets keep their state (text, width, value, texture) for the game and the
// host to read; layout and tweens move transforms. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	string _text = "";
	public int fontSize = 20;
	/// <summary>The width follows the text, half the font size a character.</summary>
	public string text { get { return _text; } set { _text = value ?? ""; width = _text.Length * fontSize / 2; } }
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
	public float fillAmount = 1;
}

public class UITexture : UIWidget { public Texture mainTexture; }

public class UISlider : MonoBehaviour
{
	float _value;
	/// <summary>The change callback, as the scene binds it (OnValueChange of a panel).</summary>
	public Action<float> onChange;
	public float value
	{
		get { return _value; }
		set { float v = Mathf.Clamp01(value); if (v == _value) return; _value = v; if (onChange != null) onChange(v); }
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;
	public bool repositionNow;
	/// <summary>Lays the active children out in a row, cellWidth apart.</summary>
	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(cellWidth * i++, 0, 0);
	}
}

public class UIScrollView : MonoBehaviour
{
	public float scrollWheelFactor = 0.25f;
	/// <summary>Moves the content (the children) down by delta; content that runs past its own height wraps round.</summary>
	public void Scroll(float delta)
	{
		foreach (Transform content in transform)
		{
			var items = content.Cast<Transform>().Select(t => t.localPosition.y).ToList();
			float span = items.Count > 1 ? (items.Max() - items.Min()) * items.Count / (items.Count - 1) : 0;
			var p = content.localPosition;
			p.y -= delta * scrollWheelFactor;
			if (span > 0 && p.y < -span) p.y += span;
			content.localPosition = p;
		}
	}
}

/// <summary>Sits on the content of a scroll view: Recenter snaps the child nearest the view's centre onto it.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public void Recenter()
	{
		var centre = transform.parent != null ? transform.parent.position : Vector3.zero;
		Transform best = null;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf && (best == null || Vector3.Distance(t.position, centre) < Vector3.Distance(best.position, centre))) best = t;
		if (best == null) return;
		transform.position = transform.position + (centre - best.position);
	}
}

public class UIParticleSystem : MonoBehaviour { }

public static class UICamera { public static GameObject selectedObject; }

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public static UIEventListener Get(GameObject go) { return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>(); }
	/// <summary>What a tap on the object does.</summary>
	public void Click() { if (onClick != null) onClick(gameObject); }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		go.layer = parent.layer;
		go.transform.localScale = Vector3.one;
		return go;
	}
	public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }
}

public abstract class UITweener : MonoBehaviour
{
	public float duration;
	protected float elapsed;
	protected abstract void Sample(float t);
	void Update()
	{
		elapsed += Time.deltaTime;
		Sample(duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration));
		if (elapsed >= duration) enabled = false;
	}
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var t = go.GetComponent<T>() ?? go.AddComponent<T>();
		t.duration = duration; t.elapsed = 0; t.enabled = true;
		return t;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var t = Begin<TweenScale>(go, duration);
		t.from = go.transform.localScale; t.to = scale;
		return t;
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from, to;
	protected override void Sample(float t) { transform.localRotation = Quaternion.Lerp(from, to, t); }
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		var t = Begin<TweenRotation>(go, duration);
		t.from = go.transform.localRotation; t.to = rot;
		return t;
	}
}
