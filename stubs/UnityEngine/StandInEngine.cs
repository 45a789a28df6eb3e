// Stand-in for Unity's player loop: the scene's objects, their messages and the frame step that the host and tests call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Runs the stand-in engine: one call of <see cref="Step"/> is one frame (pending Starts, FixedUpdate,
	/// Update, coroutines, animation, LateUpdate, OnGUI, end-of-frame coroutines, then the destroys asked for during the frame).
	/// Single thread and deterministic: game time moves by <see cref="FrameDelta"/> each frame.
	/// </summary>
	public static class StandInEngine
	{
		internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		internal static readonly List<Task> s_PendingRequests = new List<Task>();
		[ThreadStatic] internal static GameObject s_Constructing;

		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_Realtime;
		internal static int s_FrameCount;
		internal static bool s_InFrame;

		/// <summary>Game seconds per frame (default 1/30 s).</summary>
		public static float FrameDelta = 1f / 30f;

		/// <summary>Exceptions thrown by the game's messages and coroutines (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Builders of each scene's objects, by scene name, run by <see cref="LoadScene"/>.</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		/// <summary>Raised after a scene is loaded, with its name.</summary>
		public static event Action<string> SceneLoaded;

		/// <summary>Name of the last scene loaded.</summary>
		public static string LoadedScene { get; private set; }

		/// <summary>Folders that Resources.Load reads (see Resources.cs for the file format).</summary>
		public static List<string> ResourceRoots { get { return Resources.Roots; } }

		/// <summary>Where Application.persistentDataPath and PlayerPrefs keep their data.</summary>
		public static string PersistentDataPath
		{
			get { return Application.s_PersistentDataPath; }
			set { Application.s_PersistentDataPath = value; PlayerPrefs.Unload(); }
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			WaitForRequests();
			s_FrameCount++;
			s_InFrame = true;
			s_DeltaTime = FrameDelta * Time.timeScale;
			s_Time += s_DeltaTime;
			s_Realtime += FrameDelta;

			RunPendingStarts();
			SendToAll("FixedUpdate");
			SendToAll("Update");
			Coroutine.RunPhase(false);
			Animate();
			SendToAll("LateUpdate");
			GUI.BeginPass();
			SendToAll("OnGUI");
			GUI.EndPass();
			Coroutine.RunPhase(true);
			ProcessDestroys();
			s_InFrame = false;
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				Step();
		}

		/// <summary>Steps frames until the condition holds (checked before each frame); false if it never did.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Step();
			}
			return condition();
		}

		/// <summary>Destroys every object, clears the scene and sets time back to 0 (for tests).</summary>
		public static void Reset()
		{
			// Objects that OnDestroy calls make while everything goes (a singleton asked for again) go too.
			for (int pass = 0; pass < 10 && s_SceneObjects.Exists(go => !go.m_Destroyed); pass++)
				foreach (GameObject go in s_SceneObjects.ToArray())
					if (go.transform.parent == null)
						DestroyNow(go);
			s_SceneObjects.Clear();
			s_PendingDestroy.Clear();
			s_PendingStart.Clear();
			Coroutine.s_All.Clear();
			Errors.Clear();
			s_Time = s_DeltaTime = s_Realtime = 0f;
			s_FrameCount = 0;
			Time.timeScale = 1f;
			LoadedScene = null;
			Input.Reset();
			GUI.BeginPass();
			GUI.EndPass();
			Microphone.Reset();
		}

		/// <summary>Loads a scene: destroys every root not kept by DontDestroyOnLoad, then builds the scene's objects.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_SceneObjects.ToArray())
				if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
					DestroyNow(go);
			LoadedScene = name;
			Action build;
			if (SceneBuilders.TryGetValue(name, out build))
				build();
			if (SceneLoaded != null)
				SceneLoaded(name);
		}

		/// <summary>
		/// Delivers what the physics engine sends on a contact (there is no simulation to find one): the message
		/// (OnCollisionEnter/Exit with a Collision, OnTriggerEnter/Exit with the other Collider) goes to every script of
		/// the active object with a method of that name taking the argument, disabled scripts included, as in Unity.
		/// Exceptions go to Errors.
		/// </summary>
		public static void SendContact(GameObject go, string message, object arg)
		{
			if (go == null || !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				for (Type t = mb == null || mb.m_Destroyed ? null : mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { arg.GetType() }, null);
					if (m == null)
						continue;
					try
					{
						m.Invoke(mb, new[] { arg });
					}
					catch (Exception e)
					{
						Report(e);
					}
					break;
				}
			}
		}

		private static void WaitForRequests()
		{
			s_PendingRequests.RemoveAll(t => t.IsCompleted);
			if (s_PendingRequests.Count > 0)
				Task.WaitAny(s_PendingRequests.ToArray(), (int)(FrameDelta * 1000f));
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Errors.Add(e);
			Debug.LogException(e);
		}

		// ---- messages ----

		internal static MethodInfo FindMessage(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (s_Messages.TryGetValue(key, out found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
			{
				found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
				if (found != null)
					break;
			}
			s_Messages[key] = found;
			return found;
		}

		internal static void Send(Behaviour b, string message)
		{
			MethodInfo m = FindMessage(b.GetType(), message);
			if (m == null)
				return;
			try
			{
				object result = m.Invoke(b, null);
				System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
				if (routine != null && b is MonoBehaviour)
					((MonoBehaviour)b).StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		private static void SendToAll(string message)
		{
			foreach (GameObject go in s_SceneObjects.ToArray())
			{
				if (!go.IsLive)
					continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed && FindMessage(mb.GetType(), message) != null)
						Send(mb, message);
				}
			}
		}

		// The enabled Animators and legacy Animations of the live objects move on by the frame's time (Animation.cs).
		private static void Animate()
		{
			foreach (GameObject go in s_SceneObjects.ToArray())
			{
				if (!go.IsLive)
					continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || !b.m_Enabled || b.m_Destroyed)
						continue;
					if (b is Animator)
						((Animator)b).Step(s_DeltaTime);
					else if (b is Animation)
						((Animation)b).Step(s_DeltaTime);
				}
			}
		}

		private static void RunPendingStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				MonoBehaviour[] batch = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.m_Started || mb.m_Destroyed || !mb.m_OnEnableCalled)
						continue;
					mb.m_Started = true;
					Send(mb, "Start");
				}
			}
		}

		// ---- life cycle ----

		internal static Component CreateComponent(GameObject owner, Type type)
		{
			GameObject previous = s_Constructing;
			s_Constructing = owner;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_GameObject = owner;
				return c;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				s_Constructing = previous;
			}
		}

		internal static Transform ReplaceTransform(GameObject go, Type type)
		{
			Transform old = go.m_Transform;
			Transform t = (Transform)CreateComponent(go, type);
			t.m_LocalPosition = old.m_LocalPosition;
			t.m_LocalRotation = old.m_LocalRotation;
			t.m_LocalScale = old.m_LocalScale;
			t.m_Parent = old.m_Parent;
			if (t.m_Parent != null)
				t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = t;
				t.m_Children.Add(child);
			}
			go.m_Components[go.m_Components.IndexOf(old)] = t;
			go.m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		// A component on a live object: Awake, then OnEnable if enabled, then Start before its first Update.
		internal static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_Destroyed)
				return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.IsLive)
			{
				b.m_OnEnableCalled = true;
				Send(b, "OnEnable");
				MonoBehaviour mb = b as MonoBehaviour;
				if (mb != null && !mb.m_Started)
					s_PendingStart.Add(mb);
			}
		}

		private static void Deactivate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
				return;
			if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Send(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_GameObject == null || !b.m_GameObject.IsLive || !b.m_Awoken)
				return;
			if (b.m_Enabled)
				Activate(b);
			else
				Deactivate(b);
		}

		internal static void LiveStateChanged(GameObject go, bool wasLive)
		{
			bool isLive = go.IsLive;
			if (isLive == wasLive)
				return;
			if (isLive)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.IsLive)
					return;
				Activate(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && go.IsLive)
					ActivateTree(child.gameObject);
		}

		private static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				Deactivate(c);
				Coroutine.StopAll(c as MonoBehaviour);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf)
					DeactivateTree(child.gameObject);
		}

		private static void ProcessDestroys()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object[] batch = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				if (go.IsLive)
					DeactivateTree(go);
				if (go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				DestroyTree(go);
			}
			else if (comp is Transform)
			{
				Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
			}
			else if (comp != null)
			{
				Deactivate(comp);
				DestroyComponent(comp);
				// By reference: a destroyed component no longer equals itself.
				if (comp.m_GameObject != null)
					comp.m_GameObject.m_Components.RemoveAll(aComp => ReferenceEquals(aComp, comp));
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				DestroyTree(child.gameObject);
			// Removed while still alive: a destroyed object equals no object, so List.Remove would not find it.
			s_SceneObjects.Remove(go);
			go.m_Destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			Coroutine.StopAll(mb);
			Behaviour b = c as Behaviour;
			if (b != null && b.m_Awoken)
				Send(b, "OnDestroy");
			c.m_Destroyed = true;
		}
	}
}
