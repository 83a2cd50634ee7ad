// Stand-in for Unity's UnityEngine.Object: names, instance ids, the Unity null rules (a destroyed
// object == null and converts to false), Instantiate ("(Clone)", components and serialized field
// values copied, references inside the copied hierarchy pointing at the copies), Destroy at the end
// of the frame (OnDisable/OnDestroy), DontDestroyOnLoad, FindObject(s)OfType.
//
// Placeholder helpers (for the NGUI stand-in, the player and tests; see Assets.cs):
//   Object.IsPlaceholder(GameObject)  true for an object the stand-in made for a prefab, a scene or a
//                                     filled field (it invents missing components and children).
//   Object.MakePlaceholder(string)    a placeholder prefab asset named after the asset.
//   Object.MarkPlaceholder(go)        makes an object a placeholder: from then on AddComponent fills
//                                     the new component's serialized fields, GetComponent/Find invent.
//   Object.FillSerializedFields(obj)  fills a component's serialized fields as a placed prefab has them.
//   Object.PrefabMade                 called with each placeholder prefab asset or scene the stand-in makes, so
//                                     that a test can add the content it knows the prefab holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{

	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		internal string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { Object other = o as Object; return other == this; }
		public override int GetHashCode() { return instanceId; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }

		static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is GameObject ? (GameObject)original : (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				copy.objName = original.name + "(Clone)";
				if (original.GetType().Assembly == typeof(Object).Assembly) CopyAllFields(original, copy);
				else
					foreach (FieldInfo f in AllFields(original.GetType(), typeof(Object)))
						if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(original), new Dictionary<object, object>(), 0, false));
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			PlayerLoop.HoldAwake();
			GameObject clone;
			try
			{
				clone = CloneTree(srcGo, map);
				clone.objName = srcGo.name + "(Clone)";
				foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
					if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
				foreach (object v in new List<object>(map.Values))
					if (v is Component && !(v is Transform)) PlayerLoop.ComponentAdded((Component)v);
				if (parent != null) clone.transform.SetParent(parent, false);
				if (place) { clone.transform.position = pos; clone.transform.rotation = rot; }
				else if (parent != null) { clone.transform.localPosition = srcGo.transform.localPosition; clone.transform.localRotation = srcGo.transform.localRotation; }
			}
			finally { PlayerLoop.ReleaseAwake(); }
			if (original is GameObject) return clone;
			object c;
			return map.TryGetValue(original, out c) ? (Object)c : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.placeholder = src.placeholder;
			go.placeholderDepth = src.placeholderDepth;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component nc = go.AddComponentRaw(c.GetType(), false);
				map[c] = nc;
			}
			foreach (Transform ch in src.transform.children)
			{
				GameObject cg = CloneTree(ch.gameObject, map);
				cg.transform.SetParent(go.transform, false);
			}
			return go;
		}

		// Serialized fields as Unity copies them; the stand-in's own components copy every field.
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		internal static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Jagged arrays such as int[][] pass this check, and so do lists of lists at the next
			// check, because only the element type is tested; Unity does not serialize either
			// kind.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return t.IsSerializable && t.Namespace != "System" && (t.IsValueType || t.IsClass);
		}

		internal static IEnumerable<FieldInfo> AllFields(Type t, Type stopAt)
		{
			for (; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			bool own = src.GetType().Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in AllFields(src.GetType(), typeof(Behaviour)))
			{
				if (f.DeclaringType == typeof(Component)) continue;
				if (!own && !IsSerialized(f)) continue;
				if (own && (f.IsStatic || f.IsLiteral || f.IsInitOnly)) continue;
				object v = f.GetValue(src);
				if (own && v is Array) v = ((Array)v).Clone();
				else if (own && v != null && !(v is string) && !(v is Object) && !f.FieldType.IsValueType) continue;
				f.SetValue(dst, CopyValue(v, map, depth, own));
			}
			if (src is Behaviour) ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth, bool shallow)
		{
			// Null stays null, even for a field whose type is a plain serializable class; Unity's
			// copy holds a new default instance of that class instead, because Unity serialization
			// does not keep null for such fields.
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (shallow) return v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1, false), i);
				return b;
			}
			if (v is IList && t.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) l.Add(CopyValue(o, map, depth + 1, false));
				return l;
			}
			if (!t.IsSerializable || t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
			object n = t.IsValueType ? v : CreateBlank(t);
			if (n == null) return v;
			foreach (FieldInfo f in AllFields(t, null))
				if (IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1, false));
			return n;
		}

		static void CopyAllFields(object src, object dst)
		{
			foreach (FieldInfo f in AllFields(src.GetType(), typeof(Object)))
				if (!f.IsStatic && !f.IsLiteral) f.SetValue(dst, f.GetValue(src));
		}

		internal static object CreateBlank(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (Exception) { return null; }
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			PlayerLoop.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) PlayerLoop.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses to destroy an
		/// asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			// A child object marks its whole root hierarchy in this stub; Unity keeps only root
			// GameObjects, or components on them, and logs a warning for a child.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> res = new List<Object>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				// Asking for Object, or for GameObject, gives only active GameObjects and no
				// components in this stub; Unity's FindObjectsOfType(typeof(Object)) also returns
				// the components.
				if (type.IsAssignableFrom(typeof(GameObject))) { res.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) res.Add(c);
			}
			return res.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] res = new T[all.Length];
			for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
			return res;
		}

		// ---- placeholders (see Assets.cs) ----
		public static bool IsPlaceholder(GameObject go) { return Alive(go) && go.placeholder; }
		public static GameObject MakePlaceholder(string assetName) { return Placeholders.Prefab(assetName); }
		public static void MarkPlaceholder(GameObject go, bool placeholder = true) { go.placeholder = placeholder; }
		public static Action<GameObject> PrefabMade;
		public static void FillSerializedFields(Component c) { Placeholders.Fill(c, c.gameObject, 0); }
	}
}
