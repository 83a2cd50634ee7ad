// Stand-in for Unity's player loop and Time. Nothing runs on its own: the player or a test calls
//   PlayerLoop.Frame()      one frame of 1/60 s game time: Start (before the first Update), FixedUpdate
//                           (0.02 s steps) and physics, Update, Invoke, coroutines, engine components
//                           (Animator, NavMeshAgent, ...), LateUpdate, WaitForEndOfFrame, destroys,
//                           then a pending scene load.
//   PlayerLoop.Run(n)       n frames.
//   PlayerLoop.Reset()      destroys every object, clears the loop, Time, the PlayerPrefs cache and
//                           the input queue (for tests).
// Awake and OnEnable run when an active object gets the component (AddComponent, Instantiate,
// SetActive). Messages are found by reflection, private ones too. An exception from a message or a
// coroutine is printed to standard output (type, message, stack) and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static float dt, udt, t, ut, ft, scale = 1f, fdt = 0.02f, levelStart;
		internal static int frames;
		/// <summary>
		/// deltaTime keeps the frame's scaled step even inside FixedUpdate, and time is not moved
		/// back to the fixed step there; Unity gives fixedDeltaTime and the fixed time inside
		/// FixedUpdate.
		/// </summary>
		public static float deltaTime { get { return dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		public static float time { get { return t; } }
		/// <summary>
		/// Grows by exactly FrameTime for each Frame call, whatever the wall clock does, while
		/// Unity's realtimeSinceStartup reads real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup { get { return ut; } }
		public static float fixedDeltaTime { get { return fdt; } set { fdt = value; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		public static int frameCount { get { return frames; } }
		internal static void Reset() { dt = udt = t = ut = ft = levelStart = 0f; scale = 1f; fdt = 0.02f; frames = 0; }
	}

	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 60f;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> engine = new List<Component>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static int hold;

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

		public static void Frame()
		{
			Time.frames++;
			Time.udt = FrameTime;
			Time.dt = FrameTime * Time.scale;
			Time.ut += Time.udt;
			Time.t += Time.dt;
			Input.Advance();
			Guard(StartPass);
			while (Time.ft + Time.fdt <= Time.t && Time.fdt > 0f)
			{
				Time.ft += Time.fdt;
				Call("FixedUpdate");
				Guard(() => Physics.Step(Time.fdt));
			}
			Call("Update");
			Guard(Coroutines.InvokePass);
			Guard(() => Coroutines.Pass(false));
			foreach (Component c in engine.ToArray())
				if (!c.destroyed && c.go.InScene && c.go.activeInHierarchy) Guard(() => c.Tick(Time.dt));
			Call("LateUpdate");
			Guard(() => Coroutines.Pass(true));
			Guard(() => ProcessDestroys(false));
			Guard(Application.LoadPending);
		}

		// the loop goes on whatever a stage throws, as Unity's does
		static void Guard(Action stage)
		{
			try { stage(); }
			catch (Exception e) { Print(e); }
		}

		public static void Reset()
		{
			foreach (GameObject go in GameObject.Roots()) DestroyNow(go);
			foreach (GameObject go in GameObject.all.ToArray()) go.destroyed = true;
			GameObject.all.Clear();
			behaviours.Clear();
			engine.Clear();
			pending.Clear();
			destroyQueue.Clear();
			hold = 0;
			Coroutines.Clear();
			Time.Reset();
			PlayerPrefs.ClearCache();
			Input.Reset();
			Physics.Reset();
			Application.Reset();
			// Seeding with 0 makes every run after a Reset draw the same Random sequence; Unity
			// picks a different seed at each startup.
			Random.InitState(0);
		}

		public static void Print(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			// the game's frames only, as Unity's console shows them
			List<string> lines = new List<string>();
			foreach (string l in (e.StackTrace ?? "").Split('\n'))
				if (l.Length > 0 && l.IndexOf("System.Reflection.") < 0 && l.IndexOf("InvokeStub_") < 0) lines.Add(l.TrimEnd('\r'));
			Console.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + string.Join("\n", lines));
		}

		static void StartPass()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled || !mb.go.InScene) continue;
					mb.started = true;
					any = true;
					MethodInfo m = Messages.Find(mb.GetType(), "Start", null);
					if (m == null) continue;
					object r = Messages.Call(mb, m, null);
					if (r is IEnumerator) Coroutines.Start(mb, (IEnumerator)r, null);
				}
				if (!any) break;
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started || mb.destroyed || !mb.enabledFlag || !mb.go.activeInHierarchy || !mb.go.InScene) continue;
				MethodInfo m = Messages.Find(mb.GetType(), message, null);
				if (m != null) Messages.Call(mb, m, null);
			}
		}

		// ---- awake / enable ----
		internal static void HoldAwake() { hold++; }
		internal static void ReleaseAwake()
		{
			if (--hold > 0) return;
			hold = 0;
			Component[] list = pending.ToArray();
			pending.Clear();
			foreach (Component c in list) Wake(c);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.go.isAsset) return;
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			else if (c.GetType().Assembly == typeof(PlayerLoop).Assembly && !(c is Transform)) engine.Add(c);
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (hold > 0) { if (!pending.Contains(c)) pending.Add(c); return; }
			if (c.destroyed || !c.go.InScene || !c.go.activeInHierarchy) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				if (!c.engineAwoken) { c.engineAwoken = true; c.EngineAwake(); }
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.onEnableCalled && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Message(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			Message(mb, "OnDisable");
		}

		// Wake and Disable do nothing twice, so this may be called whenever activity may have changed
		internal static void ActivationChanged(GameObject go)
		{
			bool now = go.InScene && go.activeInHierarchy;
			foreach (Component c in go.components.ToArray())
			{
				if (now) Wake(c);
				else if (c is MonoBehaviour)
				{
					Disable((MonoBehaviour)c);
					Coroutines.StopAll((MonoBehaviour)c);
				}
			}
			foreach (Transform ch in go.transform.children.ToArray()) ActivationChanged(ch.go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || b.go == null) return;
			if (b.enabledFlag) Wake(b);
			else Disable(mb);
		}

		internal static object Message(Component c, string name)
		{
			MethodInfo m = Messages.Find(c.GetType(), name, null);
			return m == null ? null : Messages.Call(c, m, null);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.t + delay));
		}

		static void ProcessDestroys(bool all)
		{
			for (int round = 0; round < 10 && destroyQueue.Count > 0; round++)
			{
				List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
				foreach (KeyValuePair<Object, float> kv in destroyQueue)
					if (all || kv.Value <= Time.t + 1E-05f) due.Add(kv);
				if (due.Count == 0) break;
				foreach (KeyValuePair<Object, float> kv in due) destroyQueue.Remove(kv);
				foreach (KeyValuePair<Object, float> kv in due)
					if (kv.Key) DestroyNow(kv.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.transform.parentT = null;
			}
			else if (comp != null)
			{
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		// OnDisable for the whole tree, then OnDestroy, then everything is gone
		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour) Stop((MonoBehaviour)c);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) Message(c, "OnDestroy");
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) Gone(c);
				g.destroyed = true;
				GameObject.all.Remove(g);
			}
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform ch in go.transform.children) if (!ch.go.destroyed) Collect(ch.go, tree);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Stop(mb);
				if (mb.awoken) Message(mb, "OnDestroy");
			}
			Gone(c);
		}

		static void Stop(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			Coroutines.CancelInvoke(mb);
			Disable(mb);
		}

		static void Gone(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			else engine.Remove(c);
			c.destroyed = true;
		}

		// Application.LoadLevel: every root that is not DontDestroyOnLoad goes.
		internal static void DestroyScene()
		{
			foreach (GameObject go in GameObject.Roots())
				if (!go.dontDestroy) DestroyNow(go);
		}
	}

	// Finds and calls the messages (private ones too, in base classes too).
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, object arg)
		{
			(Type, string, Type) key = (type, name, arg == null ? null : arg.GetType());
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) zero = m;
					else if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
				}
				found = arg != null ? (one ?? zero) : (zero ?? one);
			}
			cache[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					object a = arg;
					if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
					args = new object[] { a };
				}
				return m.Invoke(target, args);
			}
			catch (Exception e)
			{
				PlayerLoop.Print(e);
				return null;
			}
		}
	}
}
