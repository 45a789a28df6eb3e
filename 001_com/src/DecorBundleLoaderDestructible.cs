/*
 * Turns a loaded decor into a breakable object that removes itself once enough qualifying hits
 * have landed. LoadDecor resets the hit counter and the guard, then waits for the base load to
 * finish. It then casts the decor and the mesh to their destructible types, subscribes to the
 * mesh's collision events and applies the special materials. The collision callbacks count hits
 * and call TriggerDestroy, which acts at most once per load. When an Animator or Animation exists,
 * TriggerDestroy sets m_CheckEndAnimation so that Update polls for the end of the clip before
 * EndDestroy grants any deferred reward and calls SelfDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using com.garrarel.dinotrux.decor;
using BelmeZa;

public class DecorBundleLoaderDestructible : DecorBundleLoaderBase
{
    private const string TRIGGER_NAME = "Destroy";
    private const string END_ANIMATION_NAME = "EndingAnimation";

    private TDecorDestructible m_DecorTyped;
    private DecorDataMeshDestructible m_DecorDataMeshTyped;
    /// <summary>
    /// Hits counted toward quantityToTrigger; it is reset to zero on each LoadDecor, so a reloaded
    /// decor starts counting over.
    /// </summary>
    private int m_QuantityTriggered;
    /// <summary>
    /// Set only when destroy has started an animation; while true, Update polls for the clip's end,
    /// and both EndDestroy and UnloadDecor clear it.
    /// </summary>
    private bool m_CheckEndAnimation = false;
    /// <summary>
    /// Guards TriggerDestroy so the effect, sound and early reward happen once per load even though
    /// hits keep arriving after the threshold.
    /// </summary>
    private bool m_DestroyTriggered = false;

    public override Coroutine LoadDecor(TDecor aDecor)
    {
        m_QuantityTriggered = 0;
        m_DestroyTriggered = false;

        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    private IEnumerator LoadDecorColliderInternal(TDecor aDecor)
    {
        // The casts below need m_DecorDataMesh and m_DecorDataInfo from the base load, so that
        // load must finish first.
        yield return base.LoadDecor(aDecor);

        m_DecorTyped = (TDecorDestructible)aDecor;
        m_DecorDataMeshTyped = (DecorDataMeshDestructible)m_DecorDataMesh;

        m_DecorDataMeshTyped.OnColliderTriggered += OnColliderTrigger;
        m_DecorDataMeshTyped.OnColliderCharacterTriggered += OnColliderCharacterTriggered;

        if (m_DecorDataMeshTyped.m_Animation != null)
        {
            // Stopped so the destruction clip stays idle until TriggerDestroy plays it.
            m_DecorDataMeshTyped.m_Animation.Stop();
        }

        if (m_DecorDataInfo != null && m_DecorDataInfo is DecorDataInfoDestructible)
        {
            DecorDataInfoDestructible decorDataInfoDestructible = (DecorDataInfoDestructible)m_DecorDataInfo;

            //First load specials materials ressource to have original material index
            Material[] materials = new Material[decorDataInfoDestructible.m_ListMaterialsSpecial.Count];
            List<RData> listRdataToLoad = new List<RData>();
            foreach (DataTextureInfo textureInfo in decorDataInfoDestructible.m_ListMaterialsSpecial)
            {
                listRdataToLoad.Add(textureInfo.m_Material);
            }
            yield return LoadRdataWithCache(listRdataToLoad);

            //apply specials materials
            foreach (DataTextureInfo textureInfo in decorDataInfoDestructible.m_ListMaterialsSpecial)
            {
                // Each entry's m_IndexToAdd must be below the list count, because the array is
                // sized by that count; any slot that no entry names stays null. A new Material is
                // built from the loaded asset so this decor's copy can change without touching the
                // source.
                materials[textureInfo.m_IndexToAdd] = new Material((Material)textureInfo.m_Material.target);
            }

            foreach (Renderer rendererSpecial in m_DecorDataMeshTyped.m_SpecialRenderer)
            {
                // The same array is given to every special renderer.
                rendererSpecial.materials = materials;
            }
        }

        CleanCache();
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();

        m_CheckEndAnimation = false;
        m_DecorTyped = null;

        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderTriggered -= OnColliderTrigger;
            m_DecorDataMeshTyped.OnColliderCharacterTriggered -= OnColliderCharacterTriggered;
            m_DecorDataMeshTyped = null;
        }
    }

    void Update()
    {
        if (m_CheckEndAnimation)
        {
            if (m_DecorDataMeshTyped.m_Animator != null)
            {
                AnimatorStateInfo animatorStateInfo = m_DecorDataMeshTyped.m_Animator.GetCurrentAnimatorStateInfo(0);
                // Checks layer 0 only; normalizedTime reaches 1.0 once one full pass of the
                // EndingAnimation state has played, and reads 0.5 halfway through it.
                if (animatorStateInfo.IsName(END_ANIMATION_NAME) && animatorStateInfo.normalizedTime >= 1.0f)
                {
                    EndDestroy();
                }
            }
            else if (m_DecorDataMeshTyped.m_Animation != null)
            {
                if (!m_DecorDataMeshTyped.m_Animation.isPlaying)
                {
                    EndDestroy();
                }
            }
            else
            {
                // Neither component exists, so there is nothing to wait for.
                EndDestroy();
            }
        }
    }

    private void OnColliderTrigger(float aVelocity)
    {
        // Only rock hits at or above rockSpeedToTrigger count; with a threshold of 3, an impact of
        // 2.5 is ignored, while an impact of 3 or more adds one hit.
        if (aVelocity >= m_DecorTyped.rockSpeedToTrigger)
        {
            m_QuantityTriggered++;
            // >= lets extra hits reach this again after the threshold, but TriggerDestroy acts
            // only once per load.
            if (m_QuantityTriggered >= m_DecorTyped.quantityToTrigger)
            {
                TriggerDestroy();
            }
        }
    }

    private void OnColliderCharacterTriggered(ActorLogic aActorLogic)
    {
        // Character contact has no speed check, so every touch by a character adds a hit.
        m_QuantityTriggered++;
        if (m_QuantityTriggered >= m_DecorTyped.quantityToTrigger)
        {
            TriggerDestroy();
        }
    }

    private void TriggerDestroy()
    {
        if (m_DestroyTriggered)
        {
            return;
        }
        m_DestroyTriggered = true;
        if (m_DecorDataMeshTyped.m_DecorArrow != null)
        {
            m_DecorDataMeshTyped.m_DecorArrow.SetActive(false);
        }

        if (!string.IsNullOrEmpty(m_DecorDataMeshTyped.m_VfxToPlayOnDespawn))
        {
            SpawnVFX(m_DecorDataMeshTyped.m_VfxToPlayOnDespawn, m_DecorDataMeshTyped.transform.position, Quaternion.identity);
        }

        AudioManager.Instance.PlaySound(m_DecorDataMeshTyped.m_SfxToPlay.ToString());

        foreach (Collider colliderRock in m_DecorDataMeshTyped.m_RockColliderToDisable)
        {
            colliderRock.enabled = false;
        }

        // When isRewardAtAnimEnd is false the reward is given here; otherwise EndDestroy gives it,
        // so the reward is given once either way.
        if (!m_DecorTyped.isRewardAtAnimEnd)
        {
            GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);
        }

        // Animator takes priority over Animation, in the same order that Update checks them.
        if (m_DecorDataMeshTyped.m_Animator != null)
        {
            m_DecorDataMeshTyped.m_Animator.SetTrigger(TRIGGER_NAME);
            m_CheckEndAnimation = true;
        }
        else if (m_DecorDataMeshTyped.m_Animation != null)
        {
            m_DecorDataMeshTyped.m_Animation.Play();
            m_CheckEndAnimation = true;
        }
        else
        {
            EndDestroy();
        }
    }

    private void EndDestroy()
    {
        m_CheckEndAnimation = false;

        if (m_DecorTyped.isRewardAtAnimEnd)
        {
            GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);
        }

        SelfDestroy();
    }
}
