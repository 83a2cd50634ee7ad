// Stand-in for Unity's assets: Resources, AssetBundle, AsyncOperation and the asset types
// (Texture, AudioClip, Material, Shader, Mesh, ScriptableObject, ...). Every asset is a blank
// placeholder named after the asset's file name:
//  - a prefab (a GameObject, or a Component asked for) is a GameObject carrying the MonoBehaviour
//    whose class has that name, if one exists in the loaded assemblies; its serialized fields are
//    filled as Unity's deserializer leaves them (strings "", [Serializable] classes new, lists and
//    arrays empty, each GameObject/Component field a blank child object named after the field
//    carrying that component, to a depth of 4; near the prefab's root an array of GameObjects,
//    Components or [Serializable] items holds 16 such blank elements, the slots the screens index);
//  - a ScriptableObject when a ScriptableObject class has the asset's name (or the project's
//    naming: "..._SO_X" holds an SO_X, "Name12" and "Name" an SO_Name, "...List" the bundle's name
//    list SOStringList): a blank one of that class, filled the same way (asked for as another
//    ScriptableObject type: null);
//  - textures, clips, materials and the like: blank objects named after the asset (a serialized
//    field of such a type: a blank one named after the field).
// A placeholder object answers GetComponent<T>() for a concrete Component it lacks by adding a blank
// one, and transform.Find(name) for a missing child by adding a blank child (Object.IsPlaceholder).
// A data asset whose content the game ships (AssetData/<asset name>.json beside the program, plain
// JSON) gets its serialized fields from that file by name: numbers, strings, bools, enums by name
// or number, arrays and lists, objects field by field; a string for an Object field is the
// placeholder asset of that name. Fields the file leaves out stay as above. A prefab's field of a
// ScriptableObject class whose content ships under the class's name holds that asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxDepth = 4;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		// the class named so (global namespace first) among the loaded assemblies
		internal static Type FindType(string name)
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			if (asms.Length != asmCount) { types.Clear(); asmCount = asms.Length; }
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in asms)
			{
				if (a.IsDynamic) continue;
				Type[] ts;
				try { ts = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { ts = e.Types; }
				foreach (Type t in ts)
				{
					if (t == null || t.Name != name || t.IsAbstract || t.IsGenericType) continue;
					if (!typeof(MonoBehaviour).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) continue;
					if (found == null || t.Namespace == null) found = t;
				}
			}
			types[name] = found;
			return found;
		}
		static int asmCount;

		internal static string FileName(string path)
		{
			if (string.IsNullOrEmpty(path)) return "";
			int q = path.IndexOf('?');
			if (q >= 0) path = path.Substring(0, q);
			path = path.TrimEnd('/');
			int s = path.LastIndexOfAny(new char[] { '/', '\\' });
			if (s >= 0) path = path.Substring(s + 1);
			int dot = path.LastIndexOf('.');
			return dot > 0 ? path.Substring(0, dot) : path;
		}

		internal static GameObject Prefab(string assetName)
		{
			string name = FileName(assetName);
			GameObject go = new GameObject(name, true);
			go.isAsset = true;
			go.placeholder = true;
			Type t = FindType(name);
			if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t)) go.AddComponent(t);
			if (Object.PrefabMade != null) Object.PrefabMade(go);
			return go;
		}

		internal static GameObject Scene(string sceneName)
		{
			PlayerLoop.HoldAwake();
			try
			{
				GameObject go = new GameObject(FileName(sceneName), true);
				go.placeholder = true;
				Type t = FindType(go.name);
				if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t)) go.AddComponent(t);
				if (Object.PrefabMade != null) Object.PrefabMade(go);
				return go;
			}
			finally { PlayerLoop.ReleaseAwake(); }
		}

		internal static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name, true);
			go.placeholder = true;
			go.placeholderDepth = parent.placeholderDepth + 1;
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// The asset named so, as the type asked for.
		internal static Object Asset(string path, Type type)
		{
			string name = FileName(path);
			if (type == null) type = typeof(Object);
			Type named = FindType(name) ?? NamedScriptableObject(name);
			if (named != null && typeof(ScriptableObject).IsAssignableFrom(named) && type.IsAssignableFrom(named)) type = named;
			if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Prefab(name);
				return type.IsAbstract || type.IsInterface ? go.FindComponent(type) : go.GetComponent(type);
			}
			// a ScriptableObject only when a class of the type asked for has the asset's name, or the
			// game ships the asset's content
			string data = Path.Combine(AppContext.BaseDirectory, "AssetData", name + ".json");
			if (typeof(ScriptableObject).IsAssignableFrom(type) && type != named && !File.Exists(data)) return null;
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object o = (Object)Object.CreateBlank(type);
			if (o == null) return null;
			o.objName = name;
			if (o is ScriptableObject) FillFields(o, null, 0);
			if (File.Exists(data))
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(data), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					SetFields(o, doc.RootElement);
			return o;
		}

		// the fields named in a shipped data file (see the header)
		static void SetFields(object target, JsonElement json)
		{
			foreach (FieldInfo f in Object.AllFields(target.GetType(), typeof(Object)))
			{
				JsonElement v;
				if (Object.IsSerialized(f) && json.TryGetProperty(f.Name, out v)) f.SetValue(target, DataValue(f.FieldType, v));
			}
		}

		static object DataValue(Type t, JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (typeof(Object).IsAssignableFrom(t)) return Asset(v.GetString(), t);
			bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if (t.IsArray || list)
			{
				Type e = list ? t.GetGenericArguments()[0] : t.GetElementType();
				Array a = Array.CreateInstance(e, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in v.EnumerateArray()) a.SetValue(DataValue(e, x), i++);
				return list ? Activator.CreateInstance(t, a) : a;
			}
			if (v.ValueKind != JsonValueKind.Object) return JsonSerializer.Deserialize(v.GetRawText(), t);
			// as the deserializer does, a class with no parameterless constructor is made without one
			object o = Object.CreateBlank(t) ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) FillFields(o, null, 1);
			SetFields(o, v);
			return o;
		}

		// the project names some ScriptableObject assets after their class: "..._SO_Avatar" holds an
		// SO_Avatar, "QuestData12" and "EnemyParam" an SO_QuestData, SO_EnemyParam ("SO_" + the name
		// less its number), "SkillDataList" a name list (SOStringList)
		static Type NamedScriptableObject(string name)
		{
			int so = name.LastIndexOf("SO_");
			string bare = name.TrimEnd("0123456789".ToCharArray());
			Type t = so > 0 ? FindType(name.Substring(so)) : FindType("SO_" + bare);
			if (t == null && name.EndsWith("List")) t = FindType("SOStringList");
			return t != null && typeof(ScriptableObject).IsAssignableFrom(t) ? t : null;
		}

		// A template inside a placed screen (a list item the screen clones) refers to the screen: its
		// clones keep that reference. A field of a screen's class is the screen above it in the prefab,
		// else the screen placed from a prefab that carries the class of its name.
		static Component PlacedScreen(Type t, GameObject owner)
		{
			if (!typeof(MonoBehaviour).IsAssignableFrom(t)) return null;
			for (Transform a = owner.transform; a != null; a = a.parent)
				foreach (Component c in a.gameObject.components)
					if (c.GetType() == t) return c;
			foreach (Object o in Object.FindObjectsOfType(t))
			{
				Component c = (Component)o;
				if (c.GetType() == t && c.gameObject.placeholder && c.gameObject.placeholderDepth == 0 && c.gameObject.name == t.Name) return c;
			}
			return null;
		}

		internal static void Fill(Component c, GameObject owner, int unused)
		{
			if (c is Transform) return;
			FillFields(c, owner, 0);
		}

		static void FillFields(object target, GameObject owner, int depth)
		{
			Type stop = target is MonoBehaviour ? typeof(MonoBehaviour) : (target is ScriptableObject ? typeof(ScriptableObject) : typeof(Object));
			foreach (FieldInfo f in Object.AllFields(target.GetType(), stop))
			{
				if (!Object.IsSerialized(f)) continue;
				object v = f.GetValue(target);
				if (v != null && !(v is Object)) { if (f.FieldType.IsValueType || v is string || depth > 5) continue; }
				if (v is Object && (Object)v) continue;
				object n = Blank(f.FieldType, f.Name, owner, depth);
				if (n != null || v != null) f.SetValue(target, n);
			}
		}

		// The prefab's arrays of objects or [Serializable] items (slots the screens index by their own counts)
		// are unknown: on a placeholder near the prefab's root such an array holds ArrayLength blank elements,
		// named after the field and the index (an item's objects on a child so named); other arrays are empty.
		const int ArrayLength = 16;
		static Array BlankArray(Type e, string fieldName, GameObject owner)
		{
			bool objects = e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e) && !e.IsAbstract;
			bool items = e.IsClass && e.IsSerializable && e != typeof(string);	// [Serializable] items: each one's objects on a child
			if (!objects && !items || owner == null || owner.placeholderDepth > 1) return Array.CreateInstance(e, 0);
			Array a = Array.CreateInstance(e, ArrayLength);
			for (int i = 0; i < ArrayLength; i++) a.SetValue(objects ? Blank(e, fieldName + i, owner, 0) : Blank(e, "", Child(owner, fieldName + i), 0), i);
			return a;
		}

		static object Blank(Type t, string fieldName, GameObject owner, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return BlankArray(t.GetElementType(), fieldName, owner);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (typeof(Object).IsAssignableFrom(t))
			{
				bool deep = owner == null || owner.placeholderDepth >= MaxDepth;
				if (t == typeof(GameObject)) return deep ? null : Child(owner, fieldName);
				if (typeof(Component).IsAssignableFrom(t))
				{
					if (deep || t.IsAbstract) return null;
					Component screen = PlacedScreen(t, owner);
					if (screen != null) return screen;
					GameObject ch = Child(owner, fieldName);
					return t == typeof(Transform) ? ch.transform : ch.AddComponent(t);
				}
				// textures, materials, clips and the like: a blank asset named after the field
				// a data asset whose content the game ships under its class's name
				if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && File.Exists(Path.Combine(AppContext.BaseDirectory, "AssetData", t.Name + ".json"))) return Asset(t.Name, t);
				if (t.IsAbstract || t == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(t)) return null;
				Object asset = (Object)Object.CreateBlank(t);
				if (asset != null) asset.objName = fieldName;
				return asset;
			}
			if (t.IsValueType || t.IsAbstract || t.IsInterface || depth > 5) return null;
			object o = Object.CreateBlank(t);
			if (o != null) FillFields(o, owner, depth + 1);
			return o;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.objName = "";
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done = true;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}
	public class AssetBundleRequest : AsyncOperation { internal Object obj; public Object asset { get { return obj; } } }

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			o = Placeholders.Asset(path, type);
			loaded[key] = o;
			return o;
		}
		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		internal static void Reset() { loaded.Clear(); }
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		Object main;
		public Object mainAsset { get { if (main == null) main = MainAsset(name); return main; } }
		// the project names a bundle after its asset's path, "/" as "_" ("AvatarParts_Prefabs_" + name): the main
		// asset is the asset itself, named after what follows its kind folder; in Textures, Icon, the
		// genie textures ("GenieTexture_" + kind + name) and the gacha banners ("GachaBanner_" + name) a texture
		static Object MainAsset(string bundle)
		{
			if (Listed(bundle) != null) return Placeholders.Asset(bundle, Placeholders.FindType("SOStringList"));
			string[] kinds = { "_Prefabs_", "_Textures_", "_Icon_", "GenieTexture_", "GachaBanner_" };
			for (int i = 0; i < kinds.Length; i++)
				if (bundle.Contains(kinds[i]))
					return Placeholders.Asset(bundle.Substring(bundle.IndexOf(kinds[i]) + kinds[i].Length), i == 0 ? typeof(Object) : typeof(Texture2D));
			return Placeholders.Asset(bundle, typeof(Object));
		}
		// the project's data bundles: the main asset is the name list (SOStringList) of the assets they hold,
		// a skill's ("Skill_" + its path) AttackData, the enemies' parameters ("EnemyParam") SO_EnemyParam
		static string Listed(string bundle) { return bundle.StartsWith("Skill_") ? "AttackData" : bundle == "EnemyParam" ? "SO_EnemyParam" : null; }
		public static AssetBundle LoadFromFile(string path) { AssetBundle b = new AssetBundle(); b.objName = Placeholders.FileName(path); return b; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			string key = name + "|" + type.FullName;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			o = Placeholders.Asset(name, type == typeof(Object) && Listed(objName) != null ? Placeholders.FindType(Listed(objName)) : type);
			loaded[key] = o;
			return o;
		}
		public Object LoadAsset(string name) { return Load(name); }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return (T)Load(name, typeof(T)); }
		public AssetBundleRequest LoadAsync(string name, Type type) { AssetBundleRequest r = new AssetBundleRequest(); r.obj = Load(name, type); return r; }
		// the bundle's content is unknown: LoadAll gives its main asset when it fits the type
		public Object[] LoadAll(Type type) { Object m = mainAsset; return m != null && type.IsInstanceOfType(m) ? new Object[] { m } : new Object[0]; }
		public bool Contains(string name) { return true; }
		public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) if (o) o.destroyed = true; loaded.Clear(); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	// blank asset types
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
	public sealed class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}
	public class Shader : Object
	{
		public static Shader Find(string name) { Shader s = new Shader(); s.objName = name; return s; }
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; objName = source.name; foreach (KeyValuePair<string, object> kv in source.props) props[kv.Key] = kv.Value; } }
		public Material() { }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public bool HasProperty(string name) { return props.ContainsKey(name); }
		public void SetColor(string name, Color c) { props[name] = c; }
		public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) ? (Color)v : Color.white; }
		public void SetFloat(string name, float f) { props[name] = f; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) ? (float)v : 0f; }
		public void SetTexture(string name, Texture t) { props[name] = t; }
		public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? (Texture)v : null; }
	}
	public class RuntimeAnimatorController : Object { }
	public sealed class Mesh : Object { }
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}
}
