/*
 * Builds and serves one pool group of rocks, rock effects, ore or effects. Start registers the
 * spawner with RockManager, fetches the PoolManager group named after m_PoolGroupName, and runs
 * the creation coroutine for that kind. Each coroutine loads every prefab in turn, clones it as an
 * inactive template under this transform, adds it as a pool of m_QuantityItemInPool, and then
 * loads the group; the load callback sets IsInit. m_ListItemName holds the names SpawnRandom picks
 * from. Spawn overloads fill in this transform's position and rotation and reparent the pooled
 * instance.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using System.Collections.Generic;
using com.garrarel.dinotrux.spawnable.rock;
using com.garrarel.dinotrux.spawnable.ore;
using com.garrarel.dinotrux.spawnable.fx;

public class ObjectSpawner : MonoBehaviour 
{
    /// <summary>
    /// Drives two things: the pool group that is looked up (by its ToString name) and which
    /// creation coroutine Start runs.
    /// </summary>
    public PoolGroupName m_PoolGroupName;
    /// <summary>
    /// Read only by CreatePoolFX, through ValidateFxType.
    /// </summary>
    public FxTypeLimitation m_FxTypeLimitation;
    /// <summary>
    /// Start quantity passed to AddPool for every template.
    /// </summary>
    public int m_QuantityItemInPool = 5;
	private Transform m_Transform;
    private PoolGroup m_PoolGroup;
    /// <summary>
    /// For ROCK and ORE this list is replaced by a config list, so its names need not match the
    /// pools actually created. For ROCK_FX and FX, the name of each created template is appended.
    /// </summary>
    private List<string> m_ListItemName;
    /// <summary>
    /// Becomes true only in OnPoolLoaded, after the group's Load completes. Callers can poll IsInit
    /// to wait for that.
    /// </summary>
    private bool m_IsInit;

    public bool IsInit
    {
        get { return m_IsInit; }
    }

    void Start ()
    {
		m_Transform = transform;
        // If RockManager returns false, Start stops here and m_PoolGroup stays null. OnDestroy
        // relies on that null to skip the unregister step.
        if (MonoSingleton<RockManager>.Instance.RegisterPoolGroup(m_PoolGroupName, this) == false)
        {
            return;
        }

        // Created before any coroutine starts, because the ROCK_FX and FX coroutines append to it
        // instead of replacing it.
        m_ListItemName = new List<string>();
        m_PoolGroup = MonoSingleton<PoolManager>.Instance.GetPoolGroup(m_PoolGroupName.ToString());

        // Any other group name starts no coroutine, so OnPoolLoaded never runs and IsInit stays
        // false.
        switch (m_PoolGroupName)
        {
            case PoolGroupName.ROCK:
                StartCoroutine(CreatePoolRock());
                break;
            case PoolGroupName.ROCK_FX:
                StartCoroutine(CreatePoolRockFX());
                break;
            case PoolGroupName.ORE:
                StartCoroutine(CreatePoolOre());
                break;
            case PoolGroupName.FX:
                StartCoroutine(CreatePoolFX());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The clone is deactivated and parented to the spawner, so it serves only as the pool's source
    /// object.
    /// </summary>
    private GameObject CreateGO(GameObject aGameObjectTarget, string aName)
    {
        GameObject go = (GameObject)Instantiate(aGameObjectTarget);
        go.name = aName;
        go.SetActive(false);
        go.transform.SetParent(m_Transform);
        return go;
    }

    private void OnPoolLoaded(PoolGroup aPoolGroup)
    {
        m_IsInit = true;
    }

    /// <summary>
    /// A null m_PoolGroup means registration failed in Start, so there is nothing to unregister or
    /// empty.
    /// </summary>
    void OnDestroy()
    {
        if (m_PoolGroup == null)
        {
            return;
        }
        MonoSingleton<RockManager>.Instance.UnRegisterPoolGroup(m_PoolGroupName);
        m_PoolGroup.RemoveAllPools();
        m_PoolGroup.Clear();
    }

    #region POOL MANIPULATION
        #region POOL CREATION
        IEnumerator CreatePoolRock()
        {
            List<TSpawnableRock> listObjectToSpawn = TSpawnableHelper.GetListRock();
            // SpawnRandom candidates come from the play-area config list, not from the rocks
            // loaded below.
            m_ListItemName = TGlobalConfigHelper.GetListRockSpawnablePlayArea();

            foreach (TSpawnableRock rock in listObjectToSpawn)
            {
                //SET PREFAB
                RData rdata = ResourcesPaths.GetRockRdata(rock);
                // Waits for the prefab to load. rdata is disposed only after the clone has been
                // made and added to the pool.
                yield return rdata.Load();
                GameObject go = CreateGO((GameObject)rdata.target, rock.Name);
                RockInitializer initializer = go.GetComponent<RockInitializer>();
                // The template is configured with its rock data while still inactive and before it
                // is added as a pool.
                initializer.Init(rock);

                //ADD TO POOL
                m_PoolGroup.AddPool(go, go.name, m_QuantityItemInPool);

                //DISPOSE
                rdata.Dispose();
            }

            //LOAD POOL
            m_PoolGroup.Load(OnPoolLoaded);
        }

        IEnumerator CreatePoolRockFX()
        {
            List<TSpawnableRockFx> listObjectToSpawn = TSpawnableHelper.GetListRockFx();

            foreach (TSpawnableRockFx rockFx in listObjectToSpawn)
            {
                //SET PREFAB
                RData rdata = ResourcesPaths.GetRockFXRdata(rockFx);
                yield return rdata.Load();
                GameObject go = CreateGO((GameObject)rdata.target, rockFx.Name);

                //ADD TO POOL
                m_PoolGroup.AddPool(go, go.name, m_QuantityItemInPool);
                m_ListItemName.Add(go.name);

                //DISPOSE
                rdata.Dispose();
            }

            //LOAD POOL
            m_PoolGroup.Load(OnPoolLoaded);
        }

        IEnumerator CreatePoolOre()
        {
            List<TSpawnableOre> listObjectToSpawn = TSpawnableHelper.GetListOre();
            m_ListItemName = TGlobalConfigHelper.GetListOreSpawnablePlayAreaRival();

            foreach (TSpawnableOre ore in listObjectToSpawn)
            {
                //SET PREFAB
                RData rdata = ResourcesPaths.GetOreRdata(ore);
                yield return rdata.Load();
                GameObject go = CreateGO((GameObject)rdata.target, ore.Name);
                OreInitializer initializer = go.GetComponent<OreInitializer>();
                initializer.Init(ore);

                //ADD TO POOL
                m_PoolGroup.AddPool(go, go.name, m_QuantityItemInPool);

                //DISPOSE
                rdata.Dispose();
            }

            //LOAD POOL
            m_PoolGroup.Load(OnPoolLoaded);
        }

        IEnumerator CreatePoolFX()
        {
            List<TSpawnableFx> listObjectToSpawn = TSpawnableHelper.GetListFx();

            foreach (TSpawnableFx fx in listObjectToSpawn)
            {
                // Effects rejected by the limitation, or with empty resource data, are skipped and
                // add no name to m_ListItemName.
                if (ValidateFxType(fx) == true)
                {
                    RData rdata = ResourcesPaths.GetFXRdata(fx);

                    if (RData.IsNullOrEmpty(rdata) == false)
                    {
		                //SET PREFAB
		                yield return rdata.Load();
		                GameObject go = CreateGO((GameObject)rdata.target, fx.Name);

		                //ADD TO POOL
		                m_PoolGroup.AddPool(go, go.name, m_QuantityItemInPool);
		                m_ListItemName.Add(go.name);

		                //DISPOSE
		                rdata.Dispose();
	                }
                }
            }

            //LOAD POOL
            m_PoolGroup.Load(OnPoolLoaded);
        }
        #endregion

        #region POOL FILTERS
        /// <summary>
        /// Any limitation value other than the three listed rejects every effect.
        /// </summary>
        private bool ValidateFxType(TSpawnableFx aFx)
        {
            switch (m_FxTypeLimitation)
            {
                case FxTypeLimitation.ALL:
                    return true;
                case FxTypeLimitation.GARAGE_INTERIOR:
                    return aFx.availableInGarageInterior;
                case FxTypeLimitation.PLAY_AREA:
                    return aFx.availableInPlayArea;
            }

            return false;
        }
        #endregion
    #endregion


    #region SPAWN MANIPULATIONS
    public void SpawnRandomOnTrigger()
    {
        SpawnRandom(null);
    }

    public void SpawnOnTrigger(string aName)
    {
        Spawn(aName, null);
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
        // The list is empty when, for example, no effect passed the filters or the config list had
        // no entries.
        if (m_ListItemName.Count == 0)
        {
            Logger.Log.Error("No object to spawn");
            return null;
        }

        return Spawn(GetRandomItem(), aPos, aOri, aParent);
    }

    public GameObject Spawn(string aName, Transform aParent = null)
    {
        return Spawn(aName, m_Transform.position, m_Transform.rotation, aParent);
    }

    public GameObject Spawn(string aName, Vector3 aPos, Transform aParent = null)
    {
        return Spawn(aName, aPos, m_Transform.rotation, aParent);
    }

    public GameObject Spawn(string aName, Quaternion aOri, Transform aParent = null)
    {
        return Spawn(aName, m_Transform.position, aOri, aParent);
    }

    /// <summary>
    /// Any exception thrown by GetInstance becomes a null return. When no parent is given, the
    /// instance is reparented under the spawner even though GetInstance received null.
    /// </summary>
    public GameObject Spawn(string aName, Vector3 aPos, Quaternion aOri, Transform aParent = null)
    {
        GameObject instance = null;

		try
		{
			instance = m_PoolGroup.GetInstance(aName, aPos, aOri, aParent);
		}
		catch (System.Exception)
		{
			return null;
		}

		if (instance != null) 
		{
			if (aParent == null)
			{
				instance.transform.SetParent(m_Transform);
			}
			else
			{
				instance.transform.SetParent(aParent);
			}
		}

        return instance;
    }

    public void DespawnAllPooledObjects()
    {
        m_PoolGroup.RetreiveAllInstances();
    }
    #endregion


    #region ITEM PICKING
    private string GetRandomItem()
    {
        // The integer form of Random.Range excludes its upper bound. For example, Count 3 yields
        // index 0, 1 or 2.
        int index = Random.Range(0, m_ListItemName.Count);
        return m_ListItemName[index];
    }
    #endregion
}
