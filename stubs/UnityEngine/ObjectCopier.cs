// Stand-in for Unity's Instantiate: copies a GameObject hierarchy (or an asset) with Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies objects as Unity does: every GameObject and component of the hierarchy, the serialized fields of the
	/// game's scripts (public or [SerializeField], of a serializable type) and all the fields of the engine's own
	/// components; references to objects inside the copied hierarchy point to the copies.
	/// </summary>
	internal static class ObjectCopier
	{
		private const int MaxDepth = 10;
		private static readonly Assembly s_Engine = typeof(Object).Assembly;

		private static readonly HashSet<Type> s_Bookkeeping = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject), typeof(ScriptableObject),
		};

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				// No serialization callbacks run for an asset copy in this stub, unlike Unity,
				// which calls OnBeforeSerialize and OnAfterDeserialize when it clones such an
				// object too.
				Object asset = CloneAsset(original);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			Transform rt = root.m_Transform;
			rt.m_LocalPosition = position ?? source.transform.position;
			rt.m_LocalRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				ISerializationCallbackReceiver before = p.Key as ISerializationCallbackReceiver;
				if (before != null)
					before.OnBeforeSerialize();
				CopyFields(p.Key, p.Value, map);
				ISerializationCallbackReceiver after = p.Value as ISerializationCallbackReceiver;
				if (after != null)
					after.OnAfterDeserialize();
			}
			if (root.IsLive)
				StandInEngine.ActivateTree(root);
			return map[original];
		}

		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.isStatic = src.isStatic;
			map[src] = dst;
			if (src.m_Transform.GetType() != typeof(Transform))
				StandInEngine.ReplaceTransform(dst, src.m_Transform.GetType());
			Transform t = dst.m_Transform;
			t.m_LocalPosition = src.m_Transform.m_LocalPosition;
			t.m_LocalRotation = src.m_Transform.m_LocalRotation;
			t.m_LocalScale = src.m_Transform.m_LocalScale;
			t.m_Parent = parent;
			if (parent != null)
				parent.m_Children.Add(t);
			foreach (Component c in src.m_Components)
			{
				Component copy = c == src.m_Transform ? t : StandInEngine.CreateComponent(dst, c.GetType());
				if (copy != t)
					dst.m_Components.Add(copy);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_Transform.m_Children)
				CloneTree(child.gameObject, t, map, pairs);
			return dst;
		}

		private static Object CloneAsset(Object original)
		{
			Object copy;
			try
			{
				copy = (Object)Activator.CreateInstance(original.GetType(), true);
			}
			catch (MissingMethodException)
			{
				copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			}
			CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			return copy;
		}

		// ---- Unity's serialization rules, shared with the Resources loader ----

		internal static bool IsEngineType(Type t) { return t.Assembly == s_Engine && (t.Namespace ?? string.Empty).StartsWith("UnityEngine", StringComparison.Ordinal); }

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType, 0);
		}

		internal static bool IsSerializableType(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && depth == 0 && IsSerializableType(t.GetElementType(), depth + 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			if (t.IsValueType && IsEngineType(t))
				return true;
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
				return false;
			string ns = t.Namespace ?? string.Empty;
			if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
		}

		// The fields a copy or a load sets, from the most derived type to the base.
		internal static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (s_Bookkeeping.Contains(t))
					continue;
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(flags))
					if (engine ? !f.IsLiteral : IsSerializedField(f))
						yield return f;
			}
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy, unlike Unity, which gives a null serialized
			// array, list or custom-class field a fresh empty instance.
			if (v == null)
				return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			// Past MaxDepth the value is handed over as it is, so copy and original share it,
			// unlike Unity, which stops serializing past its depth limit and leaves such fields at
			// their defaults.
			if (t.IsPrimitive || t.IsEnum || v is string || depth > MaxDepth)
				return v;
			Array array = v as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			IDictionary dictionary = v as IDictionary;
			if (dictionary != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dictionary)
					copy[e.Key] = CopyValue(e.Value, map, depth + 1);
				return copy;
			}
			if (IsEngineType(t) || !IsSerializableType(t, 0))
				return v;
			// The clone takes the value's runtime type, unlike Unity, which rebuilds a plain
			// serialized class by the field's declared type, so a derived instance comes back as
			// the base type there.
			object clone = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType)
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null)
					clone = ctor.Invoke(null);
			}
			foreach (FieldInfo f in CopiedFields(t))
				f.SetValue(clone, CopyValue(f.GetValue(v), map, depth + 1));
			return clone;
		}
	}
}
