/*
 * Singleton that owns all pool groups by name, each as a PoolGroup component on its own child
 * GameObject, and keeps them across scene loads. GetPoolGroup creates a group on first request,
 * and DestroyPoolGroup clears it, destroys its GameObject and drops the name. Invalid or duplicate
 * names only log warnings, and the obsolete ReleasePoolGroup methods forward to DestroyPoolGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using AllalorTools.Reflection;

namespace BelmeZa
{
	[AllalorManager]
	public class PoolManager : MonoSingleton<PoolManager>
	{
		#region Attributes/Properties

		private static InternalLogWrapper s_Logger = null;
		/// <summary>
		/// Creates the logger lazily on first use and caches it in s_Logger.
		/// </summary>
		private static InternalLogWrapper Logger =>
			s_Logger = s_Logger ?? global::Debug.GetInternalLogger(typeof(PoolManager).GetAssembly(), global::Debug.GenerateLoggerName(typeof(PoolManager)));
		
		Dictionary<string, PoolGroup> m_PoolGroups;
		
		#endregion
		
		#region MonoSingleton
	
		/// <summary>
		/// Creates the group table; DontDestroyOnLoad keeps the manager, and the groups parented
		/// under it, alive across scene loads.
		/// </summary>
		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
			m_PoolGroups = new Dictionary<string, PoolGroup>();
		}
		
		protected override void OnDestroy ()
		{
			m_PoolGroups = null;
			
			base.OnDestroy();
		}
		
		#endregion
		
		#region Internal Methods
				
		/// <summary>
		/// Null, empty or already used names only warn and return, leaving the table unchanged. The
		/// same name is both the table key and the group's Name, which DestroyPoolGroup(PoolGroup)
		/// relies on.
		/// </summary>
		private void CreateNewPoolGroup(string aPoolGroupName)
		{
			if (string.IsNullOrEmpty(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::CreateNewPoolGroup -- Pool group name is null or empty.", GetType());
				
				return;
			}
			
			if (m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::CreateNewPoolGroup -- Pool group name [{1}] is already used.", GetType(), aPoolGroupName);
				
				return;
			}
			
			GameObject lNewPoolGroupDump = new GameObject(aPoolGroupName);
			lNewPoolGroupDump.transform.ChangeParent(transform, false);
			
			var lPoolGroup = lNewPoolGroupDump.AddComponent<PoolGroup>();
			lPoolGroup.Init(aPoolGroupName);
			
			m_PoolGroups.Add(aPoolGroupName, lPoolGroup);
		}
		#endregion
		
		#region API
		
		/// <summary>
		/// Looks the group up by its Name, so it works only for groups created through this
		/// manager.
		/// </summary>
		public void DestroyPoolGroup(PoolGroup aPoolGroup)
		{
			if (aPoolGroup == null)
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group is null.", GetType());
				
				return;
			}

			DestroyPoolGroup(aPoolGroup.Name);
		}

		public void DestroyPoolGroup(string aPoolGroupName)
		{
			if (string.IsNullOrEmpty(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group name is null or empty.", GetType());
				
				return;
			}
			
			if (!m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group name [{1}] doesn't exist.", GetType(), aPoolGroupName);
				
				return;
			}

			// Clearing comes before Destroy so the pools are emptied while still alive; Unity
			// defers the actual destruction, but the name is removed at once and can be reused
			// immediately.
			PoolGroup _poolGroup = m_PoolGroups[aPoolGroupName];
			_poolGroup.Clear();
			Destroy(_poolGroup.gameObject);
			m_PoolGroups.Remove(aPoolGroupName);
		}
		
		/// <summary>
		/// Returns a group of pool. Each group is identified by a Name.
		/// If it does not exist, the group will be created.
		/// </summary>
		public PoolGroup GetPoolGroup(string aPoolGroupName)
		{
			// The name must be non-empty: for an empty name CreateNewPoolGroup adds nothing and
			// the indexer below then throws KeyNotFoundException.
			if (!m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				CreateNewPoolGroup(aPoolGroupName);
			}
			
			return m_PoolGroups[aPoolGroupName];
		}

		[Obsolete("Use DestroyPoolGroup(PoolGroup) instead")]
		public void ReleasePoolGroup(PoolGroup aInstance)
		{
			if (aInstance == null)
			{
				Logger.WarnFormat("{0}::ReleasePoolGroup -- Pool group doesn't exist.", GetType());
				
				return;
			}

			ReleasePoolGroup(aInstance.Name);
		}

		[Obsolete("Use DestroyPoolGroup(string) instead")]
		public void ReleasePoolGroup(string aPoolGroupName)
		{
			if (string.IsNullOrEmpty(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::ReleasePoolGroup -- Pool group name is null or empty.", GetType());
				
				return;
			}
			
			// Missing names are warned about here, so the forwarded DestroyPoolGroup call always
			// finds the group.
			if (!m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				Logger.WarnFormat("PoolGroup '{0}' not found.", aPoolGroupName);
				
				return;
			}

			DestroyPoolGroup(aPoolGroupName);
		}

		public bool HasPoolGroup(string aPoolGroupName)
		{
			return m_PoolGroups.ContainsKey(aPoolGroupName);
		}

		#endregion

	}
}
