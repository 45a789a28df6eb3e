/*
 * Spawns prefabs described by inspector-set definitions, each naming an RData prefab and
 * optionally a pool group. Start indexes the definitions by prefab. Spawn looks the prefab up and
 * resolves its pool group, trying the creator first and then a named group in PoolManager. It then
 * either takes an instance from that group and tells the instance's IPooledObject components which
 * group it came from, or instantiates the prefab directly. Position and rotation default to this
 * transform's values.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Describes one spawnable prefab and where its pool group comes from. GetPoolGroup applies the
/// precedence described in the tooltips.
/// </summary>
[System.Serializable]
public class ObjectSpawnerDefinition
{
	public RData m_Prefab;
	[Tooltip("Pool Group Creator has priority over Pool Group Name when getting the Pool Group. Only set one of the 2")]
	public PoolGroupCreator m_PoolGroupCreator;
	[Tooltip("If neither Pool Group Creator nor Pool Group Name is set, the object won't be pooled and will be instantiated using GameObject.Instantiate")]
	public string m_PoolGroupName = string.Empty;
}

public class ObjectSpawnerRData : MonoBehaviour
{
	public List<ObjectSpawnerDefinition> m_ObjectsToSpawn;
	
	
	/// <summary>
	/// Keyed by prefab. If the list holds the same prefab twice, the later definition overwrites
	/// the earlier one.
	/// </summary>
	private Dictionary<RData, ObjectSpawnerDefinition> m_ObjectDict;
	private Transform m_Transform;
	
	void Start()
	{
		m_Transform = transform;
		CreateDictionary();
	}
	
	private void CreateDictionary()
	{
		ObjectSpawnerDefinition def;
		int count = m_ObjectsToSpawn.Count;
		
		m_ObjectDict = new Dictionary<RData, ObjectSpawnerDefinition>(count);
		for (int i = 0; i < count; i++)
		{
			def = m_ObjectsToSpawn[i];
			m_ObjectDict[def.m_Prefab] = def;
		}
	}
	
	void OnDestroy()
	{
		m_ObjectDict.Clear();
		m_ObjectDict = null;
	}
	
	public void SpawnRandomOnTrigger()
	{
		SpawnRandom(null);
	}
	
	public void SpawnOnTrigger(RData aObj)
	{
		Spawn(aObj, null);
	}
	
	public GameObject SpawnRandom(Transform aParent = null)
	{
		return SpawnRandom(m_Transform.position, m_Transform.rotation, aParent);
	}
	
	public GameObject SpawnRandom(Vector3 aPos, Transform aParent = null)
	{
		return SpawnRandom(aPos, m_Transform.rotation, aParent);
	}
	
	public GameObject SpawnRandom(Quaternion aOri, Transform aParent = null)
	{
		return SpawnRandom(m_Transform.position, aOri, aParent);
	}
	
	public GameObject SpawnRandom(Vector3 aPos, Quaternion aOri, Transform aParent = null)
	{
		// Checks the list, not the dictionary. As a result, a prefab listed twice is twice as
		// likely to be picked by GetRandomPrefab.
		if (m_ObjectsToSpawn.Count == 0)
		{
			Logger.Log.Error("No object to spawn");
			return null;
		}
		
		RData prefab = GetRandomPrefab();
		return Spawn(prefab, aPos, aOri, aParent);
	}
	
	public GameObject Spawn(RData aObj, Transform aParent = null)
	{
		return Spawn(aObj, m_Transform.position, m_Transform.rotation, aParent);
	}
	
	public GameObject Spawn(RData aObj, Vector3 aPos, Transform aParent = null)
	{
		return Spawn(aObj, aPos, m_Transform.rotation, aParent);
	}
	
	public GameObject Spawn(RData aObj, Quaternion aOri, Transform aParent = null)
	{
		return Spawn(aObj, m_Transform.position, aOri, aParent);
	}
	
	public GameObject Spawn(RData aObj, Vector3 aPos, Quaternion aOri, Transform aParent = null)
	{
		ObjectSpawnerDefinition def;
		// For an unknown prefab, TryGetValue leaves def null; this is logged and Spawn returns
		// null.
		m_ObjectDict.TryGetValue(aObj, out def);
		if (def == null)
		{
			Logger.Log.Error("Obj" + aObj.name + " is unkown.");
			return null;
		}
		
		PoolGroup poolGroup = GetPoolGroup(def);
		GameObject instance;
		// With no group, def.m_Prefab.target is instantiated as is; nothing on this path loads it.
		if (poolGroup == null)
		{
			// The object isn't part of any pool group, lets instantiate it
			instance = (GameObject)Instantiate(def.m_Prefab.target, aPos, aOri);
			instance.transform.parent = aParent;
		}
		else
		{
			// The caller's RData is passed as the pool key. It is the same value def was found
			// under in the dictionary.
			instance = poolGroup.GetInstance(aObj, aPos, aOri, aParent);
			SetPoolGroup(instance, poolGroup);
		}
		
		return instance;
	}
	
	/// <summary>
	/// A group shared by several definitions gets RetreiveAllInstances called once for each of
	/// them.
	/// </summary>
	public void DespawnAllPooledObjects()
	{
		PoolGroup poolGroup = null;
		for (int i = 0; i < m_ObjectsToSpawn.Count; i++)
		{
			poolGroup = GetPoolGroup(m_ObjectsToSpawn[i]);
			if (poolGroup != null)
			{
				poolGroup.RetreiveAllInstances();
			}
		}
	}
	
	private RData GetRandomPrefab()
	{
		int index = Random.Range(0, m_ObjectsToSpawn.Count);
		return m_ObjectsToSpawn[index].m_Prefab;
	}
	
	/// <summary>
	/// A creator takes precedence even while its Group is still null, which is the case before its
	/// Start runs. The name path applies only when PoolManager exists and already has the group, so
	/// no group is created here.
	/// </summary>
	private PoolGroup GetPoolGroup(ObjectSpawnerDefinition aDef)
	{
		PoolGroup poolGroup = null;
		
		if (aDef.m_PoolGroupCreator != null)
		{
			poolGroup = aDef.m_PoolGroupCreator.Group;
		}
		else if (!string.IsNullOrEmpty(aDef.m_PoolGroupName)
			  && MonoSingleton<PoolManager>.IsInstantiated
			  && MonoSingleton<PoolManager>.Instance.HasPoolGroup(aDef.m_PoolGroupName))
		{
			poolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(aDef.m_PoolGroupName);
		}
		
		return poolGroup;
	}
	
	/// <summary>
	/// Only components on the root object are found, because GetComponents does not search
	/// children.
	/// </summary>
	private void SetPoolGroup(GameObject aObj, PoolGroup aPoolGroup)
	{
		Component[] pooledObjects = aObj.GetComponents(typeof(IPooledObject));
		for (int i = 0; i < pooledObjects.Length; i++)
		{
			((IPooledObject)pooledObjects[i]).SetPoolGroup(aPoolGroup);
		}
	}
}
