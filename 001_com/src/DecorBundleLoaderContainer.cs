/*
 * Rewards rocks that stay inside a container decor for a set time. Enter and exit events from the
 * container mesh add rocks to a pending list with a due time and remove them from it. Update
 * grants experience at the mesh's effect transform, then destroys or damages each rock whose time
 * has come, dropping entries whose rock is gone or disabled. Unloading destroys every rock still
 * pending.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.decor;
using BelmeZa;
using UnityEngine;

public class DecorBundleLoaderContainer : DecorBundleLoaderBase
{
    TDecorContainer m_DecorTyped;
    DecorDataMeshContainer m_DecorDataMeshTyped;
    List<DecorBundleContainerRockInfo> m_ListRockCollided;

    /// <summary>
    /// The list is created on first load and kept across unload and reload; Update and UnloadDecor
    /// read it, so it must exist before they run.
    /// </summary>
    public override Coroutine LoadDecor(TDecor aDecor)
    {
        if (m_ListRockCollided == null)
        {
            m_ListRockCollided = new List<DecorBundleContainerRockInfo>();
        }
        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    IEnumerator LoadDecorColliderInternal(TDecor aDecor)
    {
        yield return base.LoadDecor(aDecor);
        m_DecorTyped = (TDecorContainer)aDecor;
        m_DecorDataMeshTyped = (DecorDataMeshContainer)m_DecorDataMesh;
        m_DecorDataMeshTyped.OnColliderInsideEnter += OnColliderInsideEnter;
        m_DecorDataMeshTyped.OnColliderInsideExit += OnColliderInsideExit;
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();
        m_DecorTyped = null;
        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderInsideEnter -= OnColliderInsideEnter;
            m_DecorDataMeshTyped.OnColliderInsideExit -= OnColliderInsideExit;
            m_DecorDataMeshTyped = null;
        }

        // Rocks still waiting at unload are destroyed with both flags false and get no reward.
        foreach (DecorBundleContainerRockInfo rockInfo in m_ListRockCollided)
        {
            rockInfo.m_RockHealth.DestroyRock(false, false);
        }

        m_ListRockCollided.Clear();
    }

    void Update()
    {
        if (m_ListRockCollided.Count > 0)
        {
            // Walking from the end lets RemoveAt drop the current entry without skipping the next
            // one.
            for (int i = m_ListRockCollided.Count - 1; i >= 0; --i)
            {
                if (m_ListRockCollided[i].m_RockHealth != null && m_ListRockCollided[i].m_RockHealth.isActiveAndEnabled)
                {
                    // Time.realtimeSinceStartup ignores time scale, so the wait runs on real time
                    // even when the game is slowed or paused.
                    if (Time.realtimeSinceStartup >= m_ListRockCollided[i].m_TimeToTrigger)
                    {
                        ApplyTrigger(m_ListRockCollided[i].m_RockHealth);
                        m_ListRockCollided.RemoveAt(i);
                    }
                }
                else
                {
                    // Destroyed or inactive rocks are dropped with no reward.
                    m_ListRockCollided.RemoveAt(i);
                }
            }
        }
    }

    void OnColliderInsideEnter(RockHealth aRockHealth)
    {
        AddRockInList(aRockHealth);
    }

    void OnColliderInsideExit(RockHealth aRockHealth)
    {
        RemoveRockFromList(aRockHealth);
    }

    void ApplyTrigger(RockHealth aRockHealth)
    {
        GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);
        // forceDestroyRock destroys the rock outright; otherwise it takes damageRockToApply.
        if (m_DecorTyped.forceDestroyRock)
        {
            aRockHealth.DestroyRock(true, false);
        }
        else
        {
            aRockHealth.ApplyDamage(m_DecorTyped.damageRockToApply);
        }
    }

    void AddRockInList(RockHealth aRockHealth)
    {
        // A rock already pending keeps its first due time, so repeated enter events do not restart
        // its wait.
        foreach (DecorBundleContainerRockInfo info in m_ListRockCollided)
        {
            if (info.m_RockHealth == aRockHealth)
            {
                return;
            }
        }

        DecorBundleContainerRockInfo newInfo = new DecorBundleContainerRockInfo();
        newInfo.m_RockHealth = aRockHealth;
        // Entering at 10.0 s with timeRockBeforeReward 3 gives a due time of 13.0 s; Update
        // rewards on the first frame at or after it.
        newInfo.m_TimeToTrigger = Time.realtimeSinceStartup + m_DecorTyped.timeRockBeforeReward;
        m_ListRockCollided.Add(newInfo);
    }

    void RemoveRockFromList(RockHealth aRockHealth)
    {
        // Removes every entry for the rock, so leaving before the due time cancels its reward.
        for (int i = m_ListRockCollided.Count - 1; i >= 0; --i)
        {
            if (m_ListRockCollided[i].m_RockHealth == aRockHealth)
            {
                m_ListRockCollided.RemoveAt(i);
            }
        }
    }
}
