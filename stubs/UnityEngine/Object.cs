// Stand-in for UnityEngine's Object: compares equal to null once destroyed; destroy, find and instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61,
	}

	public class Object
	{
		private static int s_NextInstanceId;

		private readonly int m_InstanceId = ++s_NextInstanceId;
		private string m_Name = string.Empty;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value ?? string.Empty; } }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceId; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return other == null || o != null ? this == o : false;
		}

		public override int GetHashCode() { return m_InstanceId; }

		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// Taken away at the end of the frame (OnDisable and OnDestroy run then).
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj))
				StandInEngine.s_PendingDestroy.Add(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				StandInEngine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// A child object here flags its root instead, unlike Unity, which applies
			// DontDestroyOnLoad only to root objects and ignores others with a warning.
			if (go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in StandInEngine.s_SceneObjects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					return go;
				Component c = go.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>The components of that type on the scene's active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in StandInEngine.s_SceneObjects.ToArray())
				if (go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return ObjectCopier.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCopier.Instantiate(original, position, rotation);
		}
	}
}
