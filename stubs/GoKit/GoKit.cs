// Stand-in for GoKit, the tween library: tweens a named float or Color field or property of any object over time,
// driven by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
	public GoTweenConfig floatProp(string name, float end) { props.Add(new KeyValuePair<string, object>(name, end)); return this; }
	public GoTweenConfig colorProp(string name, Color end) { props.Add(new KeyValuePair<string, object>(name, end)); return this; }
	public GoTweenConfig scale(Vector3 end) { props.Add(new KeyValuePair<string, object>("localScale", end)); return this; }
}

public class AbstractGoTween
{
	/// <summary>
	/// In this stub the flag is never read: a finished tween always leaves the frame loop, whereas
	/// GoKit keeps a tween whose flag is false so it can be played again.
	/// </summary>
	public bool autoRemoveOnComplete;
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly float duration;
	float elapsed;
	readonly List<Action<float>> setters = new List<Action<float>>();
	Action<AbstractGoTween> onUpdate, onComplete;

	internal GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target; this.duration = duration;
		foreach (var p in config.props) setters.Add(Setter(p.Key, p.Value));
		Engine.frame += Tick;
	}

	Action<float> Setter(string name, object end)
	{
		var t = target.GetType();
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		var prop = t.GetProperty(name, all);
		var field = prop == null ? t.GetField(name, all) : null;
		Func<object> get = () => prop != null ? prop.GetValue(target) : field.GetValue(target);
		Action<object> set = v => { if (prop != null) prop.SetValue(target, v); else field.SetValue(target, v); };
		object start = get();
		if (end is float fe) { float fs = (float)start; return k => set(fs + (fe - fs) * k); }
		if (end is Color ce) { var cs = (Color)start; return k => set(Color.Lerp(cs, ce, k)); }
		var vs = (Vector3)start; var ve = (Vector3)end;
		return k => set(Vector3.Lerp(vs, ve, k));
	}

	void Tick(float dt)
	{
		elapsed += dt;
		float k = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
		foreach (var s in setters) s(k);
		if (onUpdate != null) onUpdate(this);
		if (k >= 1) { Engine.frame -= Tick; if (onComplete != null) onComplete(this); }
	}

	public void setOnUpdateHandler(Action<AbstractGoTween> handler) { onUpdate = handler; }
	public void setOnCompleteHandler(Action<AbstractGoTween> handler) { onComplete = handler; }
	public void destroy() { Engine.frame -= Tick; }
}

public static class Go
{
	public static GoTween to(object target, float duration, GoTweenConfig config) { return new GoTween(target, duration, config); }
}

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(isRelative ? self.localScale + endValue : endValue));
	}
}
