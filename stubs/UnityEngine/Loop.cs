// Part of the stand-in for the Unity engine (not the engine): the frame loop, life cycle, messages, coroutines and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool dead;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class AsyncOperation
	{
		internal int level;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	internal static class Engine
	{
		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float time; internal bool done; }
		internal sealed class Handler { internal MethodInfo method; internal Type parameter; }

		internal static readonly List<GameObject> objects = new List<GameObject>();        // creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Action> nextFrame = new List<Action>();
		internal static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), Handler[]> handlers = new Dictionary<(Type, string), Handler[]>();
		static readonly Dictionary<Type, Handler[]> frameTables = new Dictionary<Type, Handler[]>();
		static readonly string[] FrameMessages = { "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		const int Start = 0, FixedUpdate = 1, Update = 2, LateUpdate = 3, OnGUI = 4;
		internal static bool building;
		static int frame, pendingLevel = -1;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// ---- messages ----

		// methods of that name with at most one parameter, the most derived class's first
		static Handler[] Handlers(Type type, string name)
		{
			if (handlers.TryGetValue((type, name), out Handler[] found)) return found;
			var list = new List<Handler>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length < 2) list.Add(new Handler { method = m, parameter = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			return handlers[(type, name)] = list.ToArray();
		}

		static Handler Pick(Handler[] candidates, object arg)
		{
			Handler best = null;
			int bestScore = -1;
			foreach (Handler h in candidates)
			{
				int score = h.parameter == null ? 1
					: arg != null ? (h.parameter.IsInstanceOfType(arg) ? 2 : -1)
					: (h.parameter.IsValueType ? -1 : 0);
				if (score > bestScore) { best = h; bestScore = score; }
			}
			return best;
		}

		//! calls the method on b (with arg when it takes one); false when b has no such method
		internal static bool Call(MonoBehaviour b, string name, object arg = null)
		{
			Handler h = Pick(Handlers(b.GetType(), name), arg);
			if (h != null) Invoke(b, h, arg);
			return h != null;
		}

		static void Invoke(MonoBehaviour b, Handler h, object arg)
		{
			try
			{
				object result = h.method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, h.parameter == null ? null : new[] { arg }, null);
				if (result is IEnumerator routine) StartCoroutine(b, routine);
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		// the frame messages' methods of a class, looked up once
		static void CallFrame(MonoBehaviour b, int message)
		{
			if (b.frameCalls == null && !frameTables.TryGetValue(b.GetType(), out b.frameCalls))
				frameTables[b.GetType()] = b.frameCalls = Array.ConvertAll(FrameMessages, m => Pick(Handlers(b.GetType(), m), null));
			Handler h = b.frameCalls[message];
			if (h != null) Invoke(b, h, null);
		}

		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options, bool down)
		{
			if (!SendTo(go, name, arg, down) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		//! to every script of an active object, enabled or not (as Unity does)
		internal static bool SendTo(GameObject go, string name, object arg, bool down)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) found |= Call(b, name, arg);
			if (down)
				foreach (Transform child in go.transform.children.ToArray()) found |= SendTo(child.gameObject, name, arg, true);
			return found;
		}

		// ---- life cycle ----

		//! Awake once when active in the hierarchy; OnEnable / OnDisable as it turns on or off
		internal static void Refresh(MonoBehaviour b)
		{
			if (building || b.destroyed) return;
			GameObject go = b.gameObject;
			if (!b.awoken && go.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			bool live = b.awoken && !b.destroyed && b.enabled && go.activeInHierarchy;
			if (live != b.live)
			{
				b.live = live;
				Call(b, live ? "OnEnable" : "OnDisable");
			}
			if (!go.activeInHierarchy) StopCoroutines(b);
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b) Refresh(b);
			foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		static void Broadcast(int message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started) CallFrame(b, message);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = b, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.dead = true; return; }
				c.wait = c.routine.Current;
				c.frame = frame;
				if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
			}
			catch (Exception e)
			{
				c.dead = true;
				Debug.LogException(e);
			}
		}

		static bool Due(Coroutine c) => frame > c.frame && (c.wait is WaitForSeconds ? Time.time >= c.until - 1e-4f
			: c.wait is AsyncOperation op ? op.isDone : true);

		static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines)
				if ((object)c.owner == b) c.dead = true;
		}

		static void RunCoroutinesAndInvokes()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed) c.dead = true;
				if (!c.dead && Due(c)) Step(c);
			}
			coroutines.RemoveAll(c => c.dead);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) i.done = true;
				if (i.done || Time.time < i.time - 1e-4f) continue;
				i.done = true;
				if (!Call(i.owner, i.method))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.done);
		}

		// ---- destruction ----

		static void ProcessDestroys()
		{
			while (pendingDestroys.Count > 0)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in batch)
				{
					if (o.destroyed) continue;
					if (o is GameObject go) DestroyTree(go);
					else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
					else if (o is Component c) DestroyComponent(c);
					else o.destroyed = true;
				}
			}
			Cleanup();
		}

		static void Cleanup()
		{
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyTree(GameObject root)
		{
			var all = new List<GameObject>();
			Gather(root, all);
			foreach (GameObject go in all)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
			foreach (GameObject go in all)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component c in go.components) Kill(c);
			}
			root.transform.SetParentRaw(null);
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children) Gather(child.gameObject, all);
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b)
			{
				if (b.live) { b.live = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
			}
			Kill(c);
			c.gameObject.components.Remove(c);
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b) { b.live = false; StopCoroutines(b); }
		}

		// ---- levels ----

		internal static int LevelIndex(string name) => levels.FindIndex(l => l.name == name);

		internal static bool CanLoad(int index, string name)
		{
			if (index >= 0 && index < levels.Count) return true;
			Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		internal static void RequestLoad(int index, string name)
		{
			if (CanLoad(index, name)) pendingLevel = index;
		}

		internal static AsyncOperation RequestLoadAsync(string name)
		{
			int index = LevelIndex(name);
			if (!CanLoad(index, name)) return null;
			var op = new AsyncOperation { level = index };
			asyncLoads.Add(op);
			return op;
		}

		// an asynchronous load climbs 0.3 a frame to 0.9, then loads once its scene may activate
		static void AdvanceLoads()
		{
			foreach (AsyncOperation op in asyncLoads.ToArray())
			{
				// Progress rises by a fixed 0.3 each frame, so an asynchronous load reaches 0.9 on
				// its third frame (0.3, 0.6, 0.9) whatever the level holds, unlike Unity, where
				// progress follows the real loading work.
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.progress < 0.9f || !op.allowSceneActivation) continue;
				asyncLoads.Remove(op);
				op.progress = 1f;
				op.isDone = true;
				pendingLevel = op.level;
				break;
			}
			if (pendingLevel < 0) return;
			int index = pendingLevel;
			pendingLevel = -1;
			Load(index);
		}

		//! destroys every scene root with its children, with OnDisable / OnDestroy
		static void DestroyScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && (object)go.transform.p == null) DestroyTree(go);
		}

		static void Load(int index)
		{
			DestroyScene();
			Cleanup();
			pendingDestroys.Clear();
			coroutines.Clear();
			invokes.Clear();
			Physics.pairs.Clear();
			Host.RaiseLevelLoading();
			Application.loadedLevelName = levels[index].name;
			Application.loadedLevel = index;
			building = true;
			// The level is built by a registered callback rather than read from a scene file as in
			// Unity; Awake and OnEnable are held back while it runs, then sent to the active
			// objects in creation order.
			try { levels[index].build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b) Refresh(b);
		}

		// ---- the frame ----

		internal static void Frame()
		{
			frame++;
			// Time follows the frame count, not the clock: on frame 3 Time.time is 3 × 1/60 = 0.05
			// s, unlike Unity, where it tracks the real time that has passed.
			Time.time = frame * Time.deltaTime;
			Input.BeginFrame();
			Action[] actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (Action a in actions)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (b.live && !b.started) { any = b.started = true; CallFrame(b, Start); }
			}
			// FixedUpdate runs exactly once each frame, before Update, unlike Unity, which runs it
			// zero or more times a frame to keep pace with its fixed timestep.
			Broadcast(FixedUpdate);
			Physics.Step();
			Broadcast(Update);
			RunCoroutinesAndInvokes();
			Broadcast(LateUpdate);
			Broadcast(OnGUI);
			ProcessDestroys();
			AdvanceLoads();
		}

		internal static void Reset()
		{
			DestroyScene(); // as the app quits
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			invokes.Clear();
			nextFrame.Clear();
			levels.Clear();
			coroutines.Clear();
			asyncLoads.Clear();
			Physics.pairs.Clear();
			building = false;
			frame = 0;
			pendingLevel = -1;
			Time.time = 0f;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Application.dataPath = null;
			// Each reset gives the same random sequence and a fixed 1280 by 720 screen, unlike
			// Unity, which seeds its generator differently each run and reports the real screen
			// size.
			Random.rng = new System.Random(0);
			PlayerPrefs.DeleteAll();
			Input.Reset();
			GUI.Reset();
			Screen.width = 1280;
			Screen.height = 720;
		}
	}
}
