using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Scene singleton base of the managers. Instance is the live component of type T: the one in the scene, or,
	/// when there is none, one made on its own new GameObject. Init runs once, when the component becomes the
	/// instance (in its Awake, or when Instance finds it first); OnDestroy clears the instance.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;

		private bool m_IsInit;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					T found = (T)FindObjectOfType(typeof(T));
					if (found == null)
					{
						found = new GameObject(typeof(T).Name).AddComponent<T>();
					}
					found.Register();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// True while a live instance exists; reading it never makes one.
		/// </summary>
		public static bool IsInstantiated
		{
			get { return s_Instance != null; }
		}

		private void Awake()
		{
			Register();
		}

		// A second component of the same manager stays out: it is neither the instance nor initialised.
		private void Register()
		{
			if (s_Instance == null)
			{
				s_Instance = (T)this;
			}
			if (s_Instance != this)
			{
				UnityEngine.Debug.LogWarning(typeof(T).Name + " already has an instance; " + name + " is not used.");
				return;
			}
			if (!m_IsInit)
			{
				m_IsInit = true;
				Init();
			}
		}

		protected virtual void Init()
		{
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(s_Instance, this))
			{
				s_Instance = null;
			}
		}
	}
}
