// Stand-in for Unity's GameObject: components, activation (Awake/OnEnable/OnDisable as the
// hierarchy's active state changes), GetComponent(s)(InChildren/InParent) also by interface
// (a placeholder answers GetComponent and GetComponentInChildren for a concrete Component it lacks
// with a blank one on itself; its `collider` is a BoxCollider),
// Find by path from the scene's roots, tags, SendMessage/BroadcastMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// every GameObject alive (scene objects and prefab assets) in creation order
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool placeholder;
		internal bool isAsset;        // a prefab asset: not in the scene, nothing runs on it
		internal bool dontDestroy;
		internal int placeholderDepth;
		string tagName = "Untagged";
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool raw)
		{
			objName = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			all.Add(this);
		}

		public Transform transform { get { return tr; } }
		// the Unity 4 shortcut properties the code reads
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		// a placeholder's collider is a BoxCollider, the one NGUI gives its widgets
		public Collider collider { get { Collider c = (Collider)FindComponent(typeof(Collider)); return c != null || !placeholder || destroyed ? c : (Collider)AddComponent(typeof(BoxCollider)); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here; Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentT)
					if (!t.go.activeSelfFlag) return false;
				return true;
			}
		}
		internal bool InScene { get { return !destroyed && !tr.root.go.isAsset; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			PlayerLoop.ActivationChanged(this);
		}
		public void SetActiveRecursively(bool value)
		{
			activeSelfFlag = value;
			foreach (Transform c in tr.children.ToArray()) c.go.SetActiveRecursively(value);
			PlayerLoop.ActivationChanged(this);
		}

		// ---- components ----
		public Component AddComponent(Type type)
		{
			Component c = AddComponentRaw(type);
			if (placeholder) Placeholders.Fill(c, this, placeholderDepth);
			PlayerLoop.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponentRaw(Type type) { return AddComponentRaw(type, true); }
		internal Component AddComponentRaw(Type type, bool require)
		{
			if (type == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (require) foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
				foreach (Type need in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && FindComponent(need) == null && !need.IsAbstract) AddComponent(need);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// A placeholder answers a concrete Component it lacks with a blank one.
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && placeholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters)
				c = AddComponent(type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> res = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
			return res.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = FindInChildren(type, includeInactive);
			return found == null && placeholder && (includeInactive || activeInHierarchy) ? GetComponent(type) : found;
		}
		Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = FindComponent(type);
			if (c != null) return c;
			foreach (Transform ch in tr.children)
			{
				c = ch.go.FindInChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> res = new List<Component>();
			CollectInChildren(type, includeInactive, res);
			return res.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> res)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
			foreach (Transform ch in tr.children) ch.go.CollectInChildren(type, includeInactive, res);
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!t.go.activeInHierarchy) continue;
				Component c = t.go.FindComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> res = new List<Component>();
			for (Transform t = tr; t != null; t = t.parentT)
			{
				if (!includeInactive && !t.go.activeInHierarchy) continue;
				res.AddRange(t.go.GetComponents(type));
			}
			return res.ToArray();
		}
		public T[] GetComponentsInParent<T>() { return Cast<T>(GetComponentsInParent(typeof(T), false)); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		internal static T[] Cast<T>(Component[] cs)
		{
			T[] res = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) res[i] = (T)(object)cs[i];
			return res;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!(activeInHierarchy && Send(methodName, value)) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		internal bool Send(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Messages.Find(c.GetType(), methodName, value);
				if (m == null) continue;
				found = true;
				Messages.Call(c, m, value);
			}
			return found;
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = tr; t != null; t = t.parentT)
				if (t.go.activeInHierarchy) found |= t.go.Send(methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool found = Send(methodName, parameter);
			foreach (Transform ch in tr.children.ToArray()) found |= ch.go.Broadcast(methodName, parameter);
			return found;
		}

		// ---- finding ----
		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in all.ToArray())
				if (go.InScene) yield return go;
		}
		internal static List<GameObject> Roots()
		{
			List<GameObject> res = new List<GameObject>();
			foreach (GameObject go in all)
				if (!go.destroyed && !go.isAsset && go.tr.parentT == null) res.Add(go);
			return res;
		}

		// "A/B/C" from a root ("/A/B" too); a plain name: any active object of that name.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in SceneObjects())
					if (go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			// "/A/B" starts at a root; "A/B" starts at any object named A, as Unity does
			bool fromRoot = name[0] == '/';
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in fromRoot ? Roots() : SceneObjects())
			{
				if (root.name != first) continue;
				Transform t = slash < 0 ? root.tr : root.tr.FindExisting(path.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] res = FindGameObjectsWithTag(tag);
			return res.Length > 0 ? res[0] : null;
		}
		/// <summary>
		/// A tag that no object carries gives an empty array here, and null through
		/// FindGameObjectWithTag; Unity throws a UnityException when the tag is not defined in its
		/// tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> res = new List<GameObject>();
			foreach (GameObject go in SceneObjects())
				if (go.tagName == tag && go.activeInHierarchy) res.Add(go);
			return res.ToArray();
		}
	}
}
