/*
 * Builds a pool group from an inspector list of prefab definitions. Start works out the group
 * name, optionally suffixed with a GUID so that separate creators get separate groups. It then
 * gets the group from PoolManager, adds one pool per definition and starts the load. The load
 * callback sets IsPoolLoaded and raises OnPoolGroupLoadedEvent. OnDestroy clears the group and
 * asks PoolManager to destroy it if PoolManager still exists.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class PoolGroupCreator : MonoBehaviour
{
	/// <summary>
	/// Starts with an empty handler, so raising the event works even with no subscribers.
	/// </summary>
	public event Action<PoolGroup> OnPoolGroupLoadedEvent = (a) => {};
	
	public string m_PoolGroupName;
	
	[Tooltip("If true, the Group name will be made unique by appending a GUID to the provided name")]
	public bool m_MakeNameUnique;
	
	public List<PooledObjectDefinition> m_PooledObjects;
	
	private string m_RealPoolGroupName;
	private PoolGroup m_PoolGroup;
	private bool m_Loaded;
	
	
	public string GroupName
	{
		get { return m_RealPoolGroupName; }
	}
	
	public PoolGroup Group
	{
		get { return m_PoolGroup; }
	}
	
	public bool IsPoolLoaded
	{
		get	{ return m_Loaded; }
	}
	
	void Start ()
	{
		m_Loaded = false;
		
		m_RealPoolGroupName = m_PoolGroupName;
		if (m_MakeNameUnique)
		{
			// For example, "Rocks" becomes "Rocks (" followed by a new GUID and ")".
			m_RealPoolGroupName = string.Format("{0} ({1})", m_RealPoolGroupName, Guid.NewGuid());
		}
		
		m_PoolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(m_RealPoolGroupName);
		
		{
			PooledObjectDefinition pool;
			int c1 = m_PooledObjects.Count;
			for (int i1 = 0; i1 < c1; i1++)
			{
				pool = m_PooledObjects[i1];
				m_PoolGroup.AddPool(pool.m_Prefab, pool.m_StartQuantity, pool.PoolType.PoolOption);
			}
		}
		
		m_PoolGroup.Load(OnPoolGroupLoaded);
	}
	
	private void OnPoolGroupLoaded(PoolGroup aPoolGroup)
	{
		m_Loaded = true;
		if (OnPoolGroupLoadedEvent != null)
		{
			OnPoolGroupLoadedEvent(aPoolGroup);
		}
	}
	
	void OnDestroy()
	{
		if (m_PoolGroup != null)
		{
			m_PoolGroup.Clear();
			if (PoolManager.IsInstantiated)
			{
				MonoSingleton<PoolManager>.Instance.DestroyPoolGroup(m_PoolGroup);
			}
			m_PoolGroup = null;
			m_Loaded = false;
		}
	}
}

[Serializable]
public struct PooledObjectDefinition
{
	/// <summary>
	/// m_PoolType is set to empty first so the struct is fully assigned. The PoolType setter then
	/// stores the key of aPoolType, or of DefaultPool when it is null. If the type is not in the
	/// table, m_PoolType stays empty.
	/// </summary>
	public PooledObjectDefinition(RData aPrefab, int aStartQuantity = 10, EPoolType aPoolType = null)
	{
		m_Prefab = aPrefab;
		m_StartQuantity = aStartQuantity;
		m_PoolType = string.Empty;
		
		PoolType = aPoolType ?? EPoolType.DefaultPool;
	}
	
	public PooledObjectDefinition(RData aPrefab, int aStartQuantity = 10, string aPoolType = null)
    {
        m_Prefab = aPrefab;
        m_StartQuantity = aStartQuantity;
        m_PoolType = aPoolType;
    }

    [PoolType]
    public string m_PoolType;
    public RData m_Prefab;
    public int m_StartQuantity;

    /// <summary>
    /// A key not found in EPoolType.m_EPoolTypes reads back as DefaultPool.
    /// </summary>
    public EPoolType PoolType
    {
        get
        {
            if (!EPoolType.m_EPoolTypes.ContainsKey(m_PoolType))
            {
                return EPoolType.DefaultPool;
            }

            return EPoolType.m_EPoolTypes[m_PoolType];
        }
        set
        {
            // Reverse lookup by value; the first matching key wins.
            foreach (var item in EPoolType.m_EPoolTypes)
            {
                if (value == item.Value)
                {
                    m_PoolType = item.Key;
                    break;
                }
            }
        }
    }

}
