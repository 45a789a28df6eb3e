using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Launches the managers once for the whole run. A frame after it is made (when the application manager, the
	/// object of the class tagged [AllalorManagerLauncher], and the managers it carries are awake), it adds to that
	/// object each class tagged [AllalorManager] that has no live instance yet, so every such manager is there once,
	/// then sets IsInit and raises OnManagersLaunched. It is kept across scene loads, so later scenes find it launched.
	/// </summary>
	public class ManagerLauncher : MonoSingleton<ManagerLauncher>
	{
		public static event Action OnManagersLaunched;

		public bool IsInit { get; private set; }

		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
			StartCoroutine(Launch());
		}

		private IEnumerator Launch()
		{
			yield return null;

			List<Type> launchers = new List<Type>();
			List<Type> managers = new List<Type>();
			foreach (Type type in TaggedTypes())
			{
				if (type.IsDefined(typeof(AllalorManagerLauncher), false))
					launchers.Add(type);
				if (type.IsDefined(typeof(AllalorManager), false))
					managers.Add(type);
			}

			GameObject launcherObject = gameObject;
			foreach (Type launcher in launchers)
			{
				Component found = FindObjectOfType(launcher) as Component;
				if (found != null)
				{
					launcherObject = found.gameObject;
					break;
				}
			}
			foreach (Type manager in managers)
			{
				if (FindObjectOfType(manager) == null)
					launcherObject.AddComponent(manager);
			}

			IsInit = true;
			if (OnManagersLaunched != null)
				OnManagersLaunched();
		}

		// The behaviours of the game's assembly and of those built on it that carry either tag.
		private static IEnumerable<Type> TaggedTypes()
		{
			string game = typeof(AllalorManager).Assembly.GetName().Name;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name != game && !Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == game))
					continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type != null && !type.IsAbstract && !type.ContainsGenericParameters && typeof(MonoBehaviour).IsAssignableFrom(type)
						&& (type.IsDefined(typeof(AllalorManager), false) || type.IsDefined(typeof(AllalorManagerLauncher), false)))
						yield return type;
				}
			}
		}
	}
}
