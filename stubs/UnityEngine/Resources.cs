// Stand-in for UnityEngine's Resources: loads assets from plain JSON (and text) files in the Resources folders.
//
// Resource roots: Path.Combine(AppContext.BaseDirectory, "Resources"), then the folders listed in the environment
// variable UNITY_RESOURCES (separated by Path.PathSeparator); the list is StandInEngine.ResourceRoots (settable).
// Resources.Load("A/B", type) looks in each root for a file A/B.<ext>; a missing file gives null, as in Unity.
//
// File format (an asset file is <path>.json):
//   ScriptableObject (or any non-GameObject asset): { "type": "TypeName", "fields": { ... } }
//   Prefab (a GameObject tree):
//     { "name": "Root", "active": true, "tag": "Untagged", "layer": 0,
//       "position": [0,0,0], "rotation": [0,0,0], "scale": [1,1,1],        (local; rotation as Euler angles)
//       "components": [ { "type": "TypeName", "enabled": true, "fields": { ... } } ],
//       "children": [ { ...same shape... } ] }
//   Type names are simple or full names, looked up in every loaded assembly (the game's types are in "Game").
//   Field values: numbers, strings, bools; enums by name (or number); arrays and lists as JSON arrays;
//   [Serializable] classes/structs as objects; Vector2/3/4, Quaternion, Color, Rect as arrays ([x,y,z], Quaternion
//   [x,y,z] = Euler angles or [x,y,z,w], Color [r,g,b,a]) or objects ({"x":..}); references to an object of the
//   same prefab by path from its root: {"ref": "Child/Sub", "component": "TypeName"} ("ref": "" is the root; without
//   "component" the field's type decides: GameObject, Transform or the first component of that type);
//   references to another asset by resource path: {"asset": "Path/In/Resources"}.
//   Only public fields and fields marked [SerializeField] of the game's types are set, as Unity does; the engine's
//   own components (Camera, Rigidbody, ...) also take their properties by name.
//   Text assets: a .txt, .bytes, .json, .xml or .csv file loaded as TextAsset gives its text/bytes.
//   Any other asset type (Texture2D, Sprite, AudioClip, Material, ...) from any existing file <path>.<ext>, such
//   as a .png or an empty .json, is a blank placeholder of that type.
// A loaded prefab is an asset outside the scene (no Awake/Update) until Object.Instantiate copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		private static List<string> s_Roots;

		internal static List<string> Roots
		{
			get
			{
				if (s_Roots == null)
				{
					s_Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };
					string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
					if (!string.IsNullOrEmpty(env))
						s_Roots.AddRange(env.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries));
				}
				return s_Roots;
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path, systemTypeInstance);
			if (file == null)
				return null;
			// One asset per file (a text asset and a placeholder are kept per asked type).
			bool json = Path.GetExtension(file).ToLowerInvariant() == ".json" && !typeof(TextAsset).IsAssignableFrom(systemTypeInstance);
			string key = file + (json ? string.Empty : "|" + systemTypeInstance.FullName);
			Object loaded;
			if (!s_Cache.TryGetValue(key, out loaded) || loaded == null)
			{
				try
				{
					loaded = LoadFile(file, systemTypeInstance);
				}
				catch (Exception e)
				{
					Debug.LogError("Resources.Load(\"" + path + "\") failed: " + e.Message);
					return null;
				}
				if (loaded == null)
					return null;
				s_Cache[key] = loaded;
			}
			if (systemTypeInstance.IsInstanceOfType(loaded))
				return loaded;
			GameObject go = loaded as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> found = new List<T>();
			List<GameObject> objects = new List<GameObject>(StandInEngine.s_SceneObjects);
			foreach (Object asset in s_Cache.Values)
			{
				if (asset == null)
					continue;
				GameObject go = asset as GameObject;
				if (go != null)
					AddTree(go, objects);
				else if (asset is T && !found.Contains((T)asset))
					found.Add((T)asset);
			}
			foreach (GameObject go in objects)
			{
				if (go is T)
					found.Add(go as T);
				foreach (Component c in go.m_Components)
					if (c is T)
						found.Add(c as T);
			}
			return found.ToArray();
		}

		private static void AddTree(GameObject go, List<GameObject> into)
		{
			if (into.Contains(go))
				return;
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
				AddTree(child.gameObject, into);
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// ---- files ----

		private static string FindFile(string path, Type type)
		{
			foreach (string root in Roots)
			{
				string basePath = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
				if (File.Exists(basePath + ".json"))
					return basePath + ".json";
				if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
					foreach (string ext in s_TextExtensions)
						if (File.Exists(basePath + ext))
							return basePath + ext;
				string dir = Path.GetDirectoryName(basePath);
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*"))
						if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(basePath))
							return f;
			}
			return null;
		}

		private static Object LoadFile(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool textFile = Array.IndexOf(s_TextExtensions, ext) >= 0;
			if (typeof(TextAsset).IsAssignableFrom(type) && textFile)
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (ext == ".json")
			{
				JToken json = JToken.Parse(File.ReadAllText(file, Encoding.UTF8));
				JObject obj = json as JObject;
				if (obj != null && (obj["components"] != null || obj["children"] != null || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)))
					return LoadPrefab(obj);
				if (obj != null && obj["type"] != null)
					return LoadAsset(obj, name);
				if (type == typeof(Object))
					return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			else if (type == typeof(Object) && textFile)
			{
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
			return Placeholder(type, name);
		}

		// Missing art: a blank object of the asked type.
		internal static Object Placeholder(Type type, string name)
		{
			if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
				return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		private static Object LoadAsset(JObject obj, string name)
		{
			Type type = FindType((string)obj["type"]);
			if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
				throw new InvalidDataException("unknown asset type " + obj["type"]);
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			SetMembers(asset, obj["fields"] as JObject, null);
			return asset;
		}

		// ---- prefabs ----

		private static GameObject LoadPrefab(JObject json)
		{
			List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
			GameObject root = BuildObject(json, null, fields);
			foreach (KeyValuePair<Component, JObject> f in fields)
				SetMembers(f.Key, f.Value, root);
			return root;
		}

		private static GameObject BuildObject(JObject json, Transform parent, List<KeyValuePair<Component, JObject>> fields)
		{
			GameObject go = new GameObject((string)json["name"] ?? "GameObject", true);
			go.m_ActiveSelf = (bool?)json["active"] ?? true;
			go.tag = (string)json["tag"] ?? "Untagged";
			go.layer = (int?)json["layer"] ?? 0;
			JArray components = json["components"] as JArray;
			if (components != null)
			{
				foreach (JObject c in components)
				{
					Type type = FindType((string)c["type"]);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
						throw new InvalidDataException("unknown component type " + c["type"]);
					Component comp;
					if (typeof(Transform).IsAssignableFrom(type))
					{
						comp = type == typeof(Transform) ? go.m_Transform : StandInEngine.ReplaceTransform(go, type);
					}
					else
					{
						comp = StandInEngine.CreateComponent(go, type);
						go.m_Components.Add(comp);
					}
					Behaviour b = comp as Behaviour;
					if (b != null)
						b.m_Enabled = (bool?)c["enabled"] ?? true;
					if (c["fields"] is JObject)
						fields.Add(new KeyValuePair<Component, JObject>(comp, (JObject)c["fields"]));
				}
			}
			Transform t = go.m_Transform;
			if (json["position"] != null)
				t.m_LocalPosition = (Vector3)Convert(json["position"], typeof(Vector3), null);
			if (json["rotation"] != null)
				t.m_LocalRotation = (Quaternion)Convert(json["rotation"], typeof(Quaternion), null);
			if (json["scale"] != null)
				t.m_LocalScale = (Vector3)Convert(json["scale"], typeof(Vector3), null);
			t.m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(t);
			JArray children = json["children"] as JArray;
			if (children != null)
				foreach (JObject child in children)
					BuildObject(child, t, fields);
			return go;
		}

		// ---- values ----

		// A full name first; then a simple name, preferring UnityEngine.Object types and the game's assembly.
		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Type found;
			if (s_Types.TryGetValue(name, out found))
				return found;
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in assemblies)
				if ((found = a.GetType(name, false)) != null)
					return s_Types[name] = found;
			int best = 0;
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type c in types)
				{
					if (c == null || c.Name != name)
						continue;
					int score = 1 + (typeof(Object).IsAssignableFrom(c) ? 2 : 0) + (a.GetName().Name == "Game" ? 1 : 0);
					if (score > best)
					{
						best = score;
						found = c;
					}
				}
			}
			return s_Types[name] = found;
		}

		private static void SetMembers(object target, JObject values, GameObject root)
		{
			if (values == null)
				return;
			Type type = target.GetType();
			foreach (KeyValuePair<string, JToken> pair in values)
			{
				FieldInfo field = null;
				foreach (FieldInfo f in ObjectCopier.CopiedFields(type))
				{
					if (f.Name == pair.Key)
					{
						field = f;
						break;
					}
				}
				if (field != null)
				{
					field.SetValue(target, Convert(pair.Value, field.FieldType, root));
					continue;
				}
				PropertyInfo prop = type.GetProperty(pair.Key, BindingFlags.Instance | BindingFlags.Public);
				if (prop != null && prop.CanWrite && ObjectCopier.IsEngineType(prop.DeclaringType))
					prop.SetValue(target, Convert(pair.Value, prop.PropertyType, root));
				else
					Debug.LogWarning("Resources: " + type.Name + " has no serialized field '" + pair.Key + "'");
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
		}

		private static float[] Floats(JToken token, params string[] names)
		{
			float[] v = new float[names.Length];
			JArray array = token as JArray;
			for (int i = 0; i < names.Length; i++)
			{
				JToken item = array != null ? (i < array.Count ? array[i] : null) : token[names[i]];
				v[i] = item == null || item.Type == JTokenType.Null ? (names[i] == "a" ? 1f : 0f) : (float)item;
			}
			return v;
		}

		private static object Convert(JToken token, Type type, GameObject root)
		{
			if (token == null || token.Type == JTokenType.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
				return Reference(token, type, root);
			if (type.IsEnum)
				return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
			if (type == typeof(Vector3))
			{
				float[] v = Floats(token, "x", "y", "z");
				return new Vector3(v[0], v[1], v[2]);
			}
			if (type == typeof(Vector2))
			{
				float[] v = Floats(token, "x", "y");
				return new Vector2(v[0], v[1]);
			}
			if (type == typeof(Vector4))
			{
				float[] v = Floats(token, "x", "y", "z", "w");
				return new Vector4(v[0], v[1], v[2], v[3]);
			}
			if (type == typeof(Quaternion))
			{
				if (token is JArray && ((JArray)token).Count == 3)
				{
					float[] e = Floats(token, "x", "y", "z");
					return Quaternion.Euler(e[0], e[1], e[2]);
				}
				float[] v = Floats(token, "x", "y", "z", "w");
				return new Quaternion(v[0], v[1], v[2], v[3]);
			}
			if (type == typeof(Color))
			{
				float[] v = Floats(token, "r", "g", "b", "a");
				return new Color(v[0], v[1], v[2], v[3]);
			}
			if (type == typeof(Rect))
			{
				float[] v = Floats(token, "x", "y", "width", "height");
				return new Rect(v[0], v[1], v[2], v[3]);
			}
			if (type.IsArray && token is JArray)
			{
				JArray items = (JArray)token;
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && token is JArray)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in (JArray)token)
					list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			if (token is JObject && !type.IsPrimitive && type != typeof(string) && ObjectCopier.IsSerializableType(type, 1))
			{
				// As Unity, a class without a parameterless constructor is made without one.
				object value = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				SetMembers(value, (JObject)token, root);
				return value;
			}
			return token.ToObject(type);
		}

		private static Object Reference(JToken token, Type type, GameObject root)
		{
			JObject obj = token as JObject;
			if (obj == null)
				throw new InvalidDataException("a reference to " + type.Name + " must be {\"ref\": ...} or {\"asset\": ...}");
			if (obj["asset"] != null)
				return Load((string)obj["asset"], type);
			if (obj["ref"] == null || root == null)
				throw new InvalidDataException("a reference must be {\"ref\": ...} inside a prefab, or {\"asset\": ...}");
			string path = (string)obj["ref"];
			Transform t = string.IsNullOrEmpty(path) || path == "." ? root.m_Transform : root.m_Transform.Find(path);
			if (t == null)
				throw new InvalidDataException("no object '" + path + "' in prefab " + root.name);
			string component = (string)obj["component"];
			if (component != null)
				return t.gameObject.GetComponent(FindType(component));
			if (type == typeof(GameObject) || type == typeof(Object))
				return t.gameObject;
			return t.gameObject.GetComponent(type);
		}
	}
}
