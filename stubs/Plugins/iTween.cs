// Stand-in for iTween (MoveTo along a path, ValueTo of a colour, iTweenPath): a plain stand-in written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine, easeOutCirc }

	static readonly List<iTween> running = new List<iTween>();

	string kind;          // "move" or "value:<onupdate>": a new tween of the same kind on the object replaces the old one
	Vector3[] path;
	bool orientToPath;
	Color from, to;
	string onUpdate;
	float time = 1f, elapsed;
	/// <summary>
	/// With no easetype a tween runs linear here; iTween itself defaults to easeOutExpo.
	/// </summary>
	EaseType ease = EaseType.linear;
	bool done;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: an odd number of arguments");
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Moves go along args["path"] (piecewise linear through the nodes) over args["time"] seconds.</summary>
	public static void MoveTo(GameObject go, Hashtable args)
	{
		Vector3[] p = Arg(args, "path") as Vector3[];
		if (go == null || p == null || p.Length == 0) { Debug.LogError("iTween.MoveTo: no path"); return; }
		iTween tw = Launch(go, args, "move");
		tw.path = p;
		object o = Arg(args, "orienttopath");
		tw.orientToPath = o is bool && (bool)o;
	}

	/// <summary>Sends go args["onupdate"] each frame with the colour between args["from"] and args["to"].</summary>
	public static void ValueTo(GameObject go, Hashtable args)
	{
		string method = Arg(args, "onupdate") as string;
		if (go == null || method == null) { Debug.LogError("iTween.ValueTo: no onupdate"); return; }
		iTween tw = Launch(go, args, "value:" + method);
		tw.onUpdate = method;
		object f = Arg(args, "from"), t = Arg(args, "to");
		// Only colours are tweened here; iTween's ValueTo also takes floats, vectors and rects.
		tw.from = f is Color ? (Color)f : Color.white;
		tw.to = t is Color ? (Color)t : tw.from;
	}

	static iTween Launch(GameObject go, Hashtable args, string kind)
	{
		running.RemoveAll(old => old == null);
		foreach (iTween old in running.ToArray())
			if (old.gameObject == go && old.kind == kind) old.Stop();
		iTween tw = go.AddComponent<iTween>();
		tw.kind = kind;
		object t = Arg(args, "time");
		if (t != null) tw.time = Convert.ToSingle(t);
		object e = Arg(args, "easetype");
		if (e is EaseType) tw.ease = (EaseType)e;
		running.Add(tw);
		return tw;
	}

	static object Arg(Hashtable args, string key)
	{
		if (args == null) return null;
		foreach (DictionaryEntry e in args)
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float k = Ease(t);
		if (path != null) Place(k);
		else gameObject.SendMessage(onUpdate, Color.Lerp(from, to, k));
		if (t >= 1f) Stop();
	}

	void Stop()
	{
		done = true;
		running.RemoveAll(x => ReferenceEquals(x, this));
		Destroy(this);
	}

	void OnDestroy()
	{
		running.RemoveAll(x => ReferenceEquals(x, this));
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case EaseType.easeOutCirc: t -= 1f; return Mathf.Sqrt(1f - t * t);
			default: return t;
		}
	}

	// Puts the object at fraction k of the path's length.
	void Place(float k)
	{
		// The path is walked as straight segments here; iTween moves along a curve through the
		// nodes.
		float total = 0f;
		for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
		Vector3 pos = path[path.Length - 1];
		float d = k * total;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0f) { pos = Vector3.Lerp(path[i - 1], path[i], d / seg); break; }
			d -= seg;
		}
		Vector3 step = pos - transform.position;
		if (orientToPath && step.magnitude > 1e-5f) // face the motion: yaw about y, then pitch (what LookRotation(step) gives)
			transform.rotation = Quaternion.Euler((float)(-Math.Atan2(step.y, Math.Sqrt(step.x * step.x + step.z * step.z)) * 180 / Math.PI),
				(float)(Math.Atan2(step.x, step.z) * 180 / Math.PI), 0f);
		transform.position = pos;
	}
}

public class iTweenPath : MonoBehaviour
{
	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>(StringComparer.OrdinalIgnoreCase);

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (pathName != null) paths[pathName] = this;
	}

	void OnDisable()
	{
		iTweenPath p;
		if (pathName != null && paths.TryGetValue(pathName, out p) && p == this) paths.Remove(pathName);
	}

	/// <summary>The nodes of the enabled path named name, or null (and an error) if there is none.</summary>
	public static Vector3[] GetPath(string name)
	{
		iTweenPath p;
		if (name != null && paths.TryGetValue(name, out p) && p != null) return p.nodes.ToArray();
		Debug.LogError("iTweenPath: no path named " + name);
		return null;
	}
}
