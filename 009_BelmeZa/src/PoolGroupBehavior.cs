/*
 * Inspector-driven owner of one PoolGroup. On Start it builds a group name from the configured
 * name plus a fresh GUID, so two behaviours with the same name still get separate groups, then
 * adds one pool per PoolInfo keyed by its prefab RData and loads them all. When loading ends it
 * raises OnPoolGroupLoadedEvent; OnDestroy clears the group and asks PoolManager to destroy it.
 * The instance methods simply forward to the group, so they need Start to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class PoolGroupBehavior : MonoBehaviour
	{
		
		#region Attributes/Properties
		
		/// <summary>
		/// Only a prefix; the real group name gets a GUID appended in Start.
		/// </summary>
		public string m_PoolGroupName = string.Empty;
		
		PoolGroup m_PoolGroup = null;
		
		string m_PoolGroupUniqueName = null;

		public List<PoolInfo> m_PoolInfos;
		
		public bool IsLoaded
		{
			get
			{
				if (m_PoolGroup == null)
					return false;
				
				return m_PoolGroup.IsLoaded;
			}
		}
		
		/// <summary>
		/// Private backing event exposed through OnPoolGroupLoadedEvent's custom add and remove
		/// accessors.
		/// </summary>
		event Action<PoolGroupBehavior> m_OnPoolGroupLoaded;
		public event Action<PoolGroupBehavior> OnPoolGroupLoadedEvent
		{
			add
			{
				m_OnPoolGroupLoaded+=value;
			}
			remove
			{
				m_OnPoolGroupLoaded-=value;
			}
		}
		
		#endregion
		
		#region Unity Calls
		
		void Start()
		{
			// For a name of "Enemies" the group is called "Enemies (" followed by a new GUID and
			// ")".
			m_PoolGroupUniqueName = string.Format("{0} ({1})", m_PoolGroupName, Guid.NewGuid());
			
			//Instantiate the pool
			m_PoolGroup = PoolManager.Instance.GetPoolGroup(m_PoolGroupUniqueName);
			
			foreach (var lPoolInfo in m_PoolInfos)
			{
				// Each PoolInfo becomes a pool keyed by its RData; an empty RData throws, and a
				// prefab listed twice with a different pool type throws.
				m_PoolGroup.AddPool(lPoolInfo.Prefab, lPoolInfo.StartQuantity, lPoolInfo.ActualPoolType.PoolOption);
			}
			
			//Load the pools
			m_PoolGroup.Load(OnPoolGroupLoaded);						
		}
		
		void OnDestroy()
		{
			if (m_PoolGroup != null)
			{
				m_PoolGroup.Clear();
				
				// The manager is touched only when PoolManager.IsInstantiated reports that it
				// exists.
				if (PoolManager.IsInstantiated)
				{
					PoolManager.Instance.DestroyPoolGroup(m_PoolGroup);
				}
				
				m_PoolGroup = null;
			}
		}
		
		#endregion
		
		#region Event
		
		void OnPoolGroupLoaded(PoolGroup aPoolGroup)
		{	
			if(m_OnPoolGroupLoaded != null)
			{
				m_OnPoolGroupLoaded(this);
			}
		}
		
		#endregion
		
		#region API

		/// <summary>
		/// Serialized entry describing one pool; PoolType stores a key into EPoolType.m_EPoolTypes,
		/// and ActualPoolType converts between that key and the EPoolType value.
		/// </summary>
		[Serializable]
		public struct PoolInfo
		{
			[PoolTypeAttribute]
			public string PoolType;
			public RData Prefab;
			public int StartQuantity;

			/// <summary>
			/// PoolType is first set to an empty string so every field is assigned before the
			/// ActualPoolType setter replaces it with the matching key; if no registered type
			/// matches, it stays empty and reads back as DefaultPool.
			/// </summary>
			public PoolInfo(RData aPrefab, int aStartQuantity = 10, EPoolType aPoolType = null)
			{
				this.Prefab = aPrefab;
				this.StartQuantity = aStartQuantity;
				this.PoolType = "";
				this.ActualPoolType = aPoolType ?? EPoolType.DefaultPool;
			}

			public PoolInfo(RData aPrefab, int aStartQuantity = 10, string aPoolType = null)
			{
				this.Prefab = aPrefab;
				this.StartQuantity = aStartQuantity;
				this.PoolType = aPoolType;
			}

			public EPoolType ActualPoolType
			{
				get
				{
					// An unknown or empty key falls back to DefaultPool instead of failing.
					if (!EPoolType.m_EPoolTypes.ContainsKey(PoolType))
					{
						return EPoolType.DefaultPool;
					}
					return EPoolType.m_EPoolTypes[PoolType];
				}
				set
				{
					// Linear search by value; the first key whose type compares equal is stored,
					// and an unmatched value leaves PoolType unchanged.
					foreach (var lKeyValuePair in EPoolType.m_EPoolTypes)
					{
						if (value == lKeyValuePair.Value)
						{
							PoolType = lKeyValuePair.Key;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The RData is used as the pool id, matching how Start registered each pool.
		/// </summary>
		public GameObject GetInstance(RData aType, Transform aParent = null)
		{
			return GetInstance(aType, Vector3.zero, Quaternion.identity, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aType, aPosition, aRotation, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null)
		{
			return m_PoolGroup.GetInstance(aType, aPosition, aRotation, aScale, aParent);
		}

		public void ReleaseInstance(GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aInstance);
		}

		public void ReleaseInstance(RData aType, GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aType, aInstance);
		}

		public void Clear()
		{
			m_PoolGroup.Clear();
		}

		/// <summary>
		/// Editor context-menu helper that logs every registered pool type key, comma-separated.
		/// </summary>
		[ContextMenu("Access EPoolTypes")]
		public void AccessEPoolTypes()
		{
			string[] output = new string[EPoolType.m_EPoolTypes.Keys.Count];
			EPoolType.m_EPoolTypes.Keys.CopyTo(output, 0);
			UnityEngine.Debug.Log(string.Join(", ", output));
		}

		#endregion
	}
}
