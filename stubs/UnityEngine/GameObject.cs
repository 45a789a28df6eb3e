// Stand-in for UnityEngine's GameObject: holds components, active state, name/tag/layer; no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		// An asset (a prefab loaded from Resources) is outside the scene: no messages until it is instantiated.
		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = (Transform)StandInEngine.CreateComponent(this, typeof(Transform));
			m_Components.Add(m_Transform);
			if (!isAsset)
				StandInEngine.s_SceneObjects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept, while Unity accepts only layers 0 to 31 and reports an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_Transform.parent;
				return m_ActiveSelf && !m_Destroyed && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		// In the running scene and active: the engine sends it messages.
		internal bool IsLive { get { return !m_IsAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool wasLive = IsLive;
			m_ActiveSelf = value;
			StandInEngine.LiveStateChanged(this, wasLive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in StandInEngine.s_SceneObjects)
					if (go.name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in StandInEngine.s_SceneObjects)
			{
				if (go.name != rootName || go.transform.parent != null)
					continue;
				Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type != null && GetComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			if (componentType == typeof(RectTransform) || componentType.IsSubclassOf(typeof(RectTransform)))
				return m_Transform is RectTransform ? m_Transform : StandInEngine.ReplaceTransform(this, componentType);
			Component c = StandInEngine.CreateComponent(this, componentType);
			m_Components.Add(c);
			if (IsLive)
				StandInEngine.Activate(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public T GetComponentInParent<T>()
		{
			// Walks every ancestor whether it is active or not, but Unity's GetComponentInParent
			// without includeInactive skips inactive GameObjects.
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		private void CollectInChildren(Type type, bool includeInactive, List<Component> into)
		{
			if (!includeInactive && !m_ActiveSelf)
				return;
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					into.Add(c);
			foreach (Transform child in m_Transform.m_Children)
				child.gameObject.CollectInChildren(type, includeInactive, into);
		}

		internal List<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			if (includeInactive || activeInHierarchy)
				CollectInChildren(type, includeInactive, list);
			return list;
		}

		public Component[] GetComponentsInChildren(Type type) { return ComponentsInChildren(type, false).ToArray(); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			foreach (Component c in ComponentsInChildren(typeof(T), includeInactive))
				result.Add((T)(object)c);
		}
	}
}
