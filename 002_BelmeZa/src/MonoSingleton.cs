using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Scene singleton base of the managers: Instance finds the one in the scene or makes a
	/// GameObject named after T that holds it; Init runs once when the instance awakes.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_Instance;

		public static bool IsInstantiated
		{
			get { return s_Instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<T>();
					if (s_Instance == null)
					{
						// AddComponent runs Awake at once, which sets s_Instance and calls Init.
						new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return s_Instance;
			}
		}

		private void Awake()
		{
			if (s_Instance == null || s_Instance == this)
			{
				s_Instance = (T)this;
				Init();
			}
		}

		protected virtual void Init()
		{
		}

		protected virtual void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}
	}
}
