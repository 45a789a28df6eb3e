/*
 * Loads a decor's mesh, texture info and a selection mesh through the cached resource loader,
 * instantiates them under this object, applies the decor's materials and grants experience with a
 * pooled effect. CreateDecorBundleLoader picks the subclass from the decor type; subclasses start
 * their own coroutine that yields on base.LoadDecor and then hooks events on the mesh. UnloadDecor
 * destroys what the load created, so one component can be loaded and unloaded again. Clicks on the
 * selection mesh are relayed through OnDecorSelected.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.decor;
using BelmeZa;
using UnityEngine;

public class DecorBundleLoaderBase : MonoRdataCache
{
    public const string DECOR_SELECTION_PATH = "Decor/Selection/DataMesh";

    protected DecorDataMeshBase m_DecorDataMesh;
    protected DecorDataInfoBase m_DecorDataInfo;

    protected TDecor m_Decor;
    protected DecorSelectionMesh m_DecorSelectionMesh;

    /// <summary>
    /// Empty delegates as initial values let these be invoked without null checks when nothing has
    /// subscribed.
    /// </summary>
    public System.Action OnDecorSelfDestroy = () => { };
    public System.Action OnDecorSelected = () => { };

    public virtual Coroutine LoadDecor(TDecor aDecor)
    {
        return StartCoroutine(LoadDecorInternal(aDecor));
    }

    /// <summary>
    /// Steps run in order: mesh and texture data are each skipped when their resource data is null
    /// or empty, while the selection mesh is always loaded.
    /// </summary>
    IEnumerator LoadDecorInternal(TDecor aDecor)
    {
        m_Decor = aDecor;
        
        RData rDataMesh = ResourcesPaths.GetDecorMeshRdata(m_Decor);
        if (!RData.IsNullOrEmpty(rDataMesh))
        {
            yield return LoadRdataWithCache(rDataMesh);
        }

        RData rDataTexture = ResourcesPaths.GetDecorTextureRdata(m_Decor);
        if (!RData.IsNullOrEmpty(rDataTexture))
        {
            yield return LoadRdataWithCache(rDataTexture);
        }

        RData rDataSelectionMesh = ResourcesPaths.CreateRdataFromPath(DECOR_SELECTION_PATH, typeof(GameObject));
        yield return LoadRdataWithCache(rDataSelectionMesh);

        // The selection mesh is created even for a decor without a mesh, so selection still works
        // for it.
        GameObject goSelection = (GameObject)Instantiate(rDataSelectionMesh.target);
        goSelection.transform.SetParent(transform, false);
        m_DecorSelectionMesh = goSelection.GetComponent<DecorSelectionMesh>();
        m_DecorSelectionMesh.OnPressDecor += OnDecorPress;

        if (!RData.IsNullOrEmpty(rDataMesh))
        {
            GameObject go = (GameObject)Instantiate(rDataMesh.target);
            go.transform.SetParent(transform, false);
            m_DecorDataMesh = go.GetComponent<DecorDataMeshBase>();
        }

        // The mesh stays inactive while its materials load over later frames and is re-enabled
        // once they are applied.
        if (m_DecorDataMesh != null)
            m_DecorDataMesh.gameObject.SetActive(false);

        if (!RData.IsNullOrEmpty(rDataTexture) && m_DecorDataMesh != null)
        {
            // Renderer.materials returns a copy of the array, so the replaced slots take effect
            // only when it is assigned back below.
            Material[] materials = m_DecorDataMesh.m_MeshRenderer.materials;

            m_DecorDataInfo = (DecorDataInfoBase)rDataTexture.target;

            List<RData> listRdataToLoad = new List<RData>();
            foreach (DataTextureInfo dataTexInfo in m_DecorDataInfo.m_ListMaterials)
            {
                listRdataToLoad.Add(dataTexInfo.m_Material);
            }
            // All material resources load in one batch before any slot is replaced.
            yield return LoadRdataWithCache(listRdataToLoad);

            foreach (DataTextureInfo dataTexInfo in m_DecorDataInfo.m_ListMaterials)
            {
                // Each entry replaces the slot at m_IndexToAdd with a new Material copy; entries
                // for indices 0 and 2 on a three-slot renderer leave slot 1 unchanged, and an
                // index past the slot count throws.
                materials[dataTexInfo.m_IndexToAdd] = new Material((Material)dataTexInfo.m_Material.target);
            }
            m_DecorDataMesh.m_MeshRenderer.materials = materials;

            foreach (Renderer addiRenderer in m_DecorDataMesh.m_AdditionalMeshRenderer)
            {
                // Additional renderers get the same array, so they take the main renderer's slot
                // layout.
                addiRenderer.materials = materials;
            }
        }

        if (m_DecorDataMesh != null)
            m_DecorDataMesh.gameObject.SetActive(true);

        CleanCache();
    }

    protected virtual void SelfDestroy()
    {
        OnDecorSelfDestroy();
    }

    public virtual void UnloadDecor()
    {
        // Unity's object truth test treats an already destroyed mesh as absent.
        if (m_DecorDataMesh)
        {
            Destroy(m_DecorDataMesh.gameObject);
            m_DecorDataMesh = null;
        }
        
        if (m_DecorSelectionMesh)
        {
            m_DecorSelectionMesh.OnPressDecor -= OnDecorPress;
            Destroy(m_DecorSelectionMesh.gameObject);
            m_DecorSelectionMesh = null;
        }
        
        StopCoroutineAndCleanCache();

        m_DecorDataInfo = null;
    }

    /// <summary>
    /// A null transform falls back to this loader's own pose for the effect.
    /// </summary>
    protected virtual void GiveExperience(Transform aTransform)
    {
        if (aTransform == null)
        {
            GiveExperience(transform.position,transform.rotation);
        }
        else
        {
            GiveExperience(aTransform.position,aTransform.rotation);
        }
        
    }

    protected virtual void GiveExperience(Vector3 aPosition, Quaternion aRotation)
    {
        // Starts from the template's reward; when an actor of that item type exists, the value is
        // reprocessed with its current satisfaction level, which requires the actor to carry a
        // NeedSystem.
        int rockXpReward = m_Decor.rockXpReward;

        Actor actor = MonoSingleton<ActorManager>.Instance.GetActorOfType(ETypeItem.DINOTRUX);

        if (actor != null)
            rockXpReward = TExperienceConfigHelper.ProcessBonusExperiece(rockXpReward, actor.GetComponent<NeedSystem>().CurrentSatisfactionLevel);

        string reptool = MonoSingleton<PlayerProfile>.Instance.GetCurrentReptool();
        // The reptool gets the template's base value through AddXp, while the effect below is
        // initialised with the processed value.
        if (reptool != string.Empty)
        {
            MonoSingleton<CharacterLevelManager>.Instance.AddXp(reptool, m_Decor.rockXpReward);
        }

        // The effect is optional: with no FX pool, no spawned object or no AutoDespawnFX, the XP
        // is still granted but nothing is shown.
        GameObject go = SpawnVFX("PropsExtraXp", aPosition, aRotation);
        if (go != null)
        {
            AutoDespawnFX fx = go.GetComponent<AutoDespawnFX>();
            if (fx != null)
            {
                FXEtraXPBehavior fxExtraXP = go.GetComponent<FXEtraXPBehavior>();
                // The extra behaviour is added once per spawned object; if the object is spawned
                // again, only Init runs.
                if (fxExtraXP == null)
                {
                    fxExtraXP = go.AddComponent<FXEtraXPBehavior>();
                    fxExtraXP.m_ParticleSystem = fx.m_ParticleSys;
                    fxExtraXP.m_TimeToPause = 0.2f;
                }

                fxExtraXP.Init(MonoSingleton<PlayerProfile>.Instance.GetCurrentDino(), rockXpReward);
            }
        }
    }

    protected GameObject SpawnVFX(string aName, Vector3 aPosition, Quaternion aRotation)
    {
        ObjectSpawner poolFX = MonoSingleton<RockManager>.Instance.GetPoolGroup(PoolGroupName.FX);
        if (poolFX != null)
        {
            return poolFX.Spawn(aName, aPosition, aRotation, null);
        }
        return null;
    }

    /// <summary>
    /// Adds the loader subclass matching the decor type to the given object; the caller still has
    /// to call LoadDecor. An unknown type logs an error and falls back to the plain base loader,
    /// which shows the decor but reacts to no collisions.
    /// </summary>
    public static DecorBundleLoaderBase CreateDecorBundleLoader(TDecor aDecor, GameObject aGameObject)
    {
        EDecorType decorType = ResourcesPaths.GetDecorType(aDecor);
        DecorBundleLoaderBase decorBundleLoader = null;

        switch (decorType)
        {
            case EDecorType.Collider:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderCollider>();
                break;
            case EDecorType.Container:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderContainer>();
                break;
            case EDecorType.Destructible:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderDestructible>();
                break;
            case EDecorType.Animation:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderAnimation>();
                break;
            case EDecorType.RockAnimation:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderRockAnimation>();
                break;
            case EDecorType.LiquidPool:
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderLiquidPool>();
                break;
            default:
                Debug.LogError("Error :: Unsupported Decor Type");
                decorBundleLoader = aGameObject.AddComponent<DecorBundleLoaderBase>();
                break;
        }
        return decorBundleLoader;
    }

    public static DecorBundleLoaderBase CreateDecorBundleLoaderEmpty(GameObject aGameObject)
    {
        return aGameObject.AddComponent<DecorBundleLoaderBase>();
    }

    void OnDecorPress()
    {
        OnDecorSelected();
    }

    /// <summary>
    /// Both selection methods need a completed load, since m_DecorSelectionMesh is only set there
    /// and is cleared on unload.
    /// </summary>
    public void ActivateSelectionMode(bool aIsActif)
    {
        m_DecorSelectionMesh.SetClickCollider(aIsActif);
    }

    public void SetSelection(bool aIsSelected)
    {
        if (aIsSelected)
        {
            // Half-transparent green marks a selected decor, half-transparent red an unselected
            // one.
            m_DecorSelectionMesh.ChangeColliderMeshColor(new Color(0, 1, 0, 0.5f));
        }
        else
        {
            m_DecorSelectionMesh.ChangeColliderMeshColor(new Color(1, 0, 0, 0.5f));
        }
    }

    public TDecor DecorTemplate { get { return m_Decor; } }
    /// <summary>
    /// Does nothing here; a subclass may override it.
    /// </summary>
    public virtual void SetPoolTriggerToDecor(LiquidPoolSinkRockTrigger aPoolSinkTrigger)
    { }
}
