/*
 * Runs a liquid pool decor: characters inside it are slowed, and rocks that sink deep enough are
 * destroyed for a reward. Characters come from the pool mesh's inside enter and exit events, which
 * apply and remove a speed modifier and keep each actor listed once. Rocks come from the
 * LiquidPoolSinkRockTrigger handed over through SetPoolTriggerToDecor, and each sinking rock is
 * recorded once with its Rock and RockHealth components. Update destroys any tracked rock whose
 * height falls to poolRockFloor. UnloadDecor removes the subscriptions, destroys rocks still
 * tracked and clears the modifier from actors still inside.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using BelmeZa;
using com.garrarel.dinotrux.decor;

public class DecorBundleLoaderLiquidPool : DecorBundleLoaderBase
{
    private TDecorLiquidPool m_DecorTyped;
    private DecorDataMeshLiquidPool m_DecorDataMeshTyped;

    /// <summary>
    /// Rocks currently sinking, with at most one entry per rock GameObject; entries leave through
    /// RemoveRockFromList, which also drops that entry's event subscriptions.
    /// </summary>
    private List<DecorBundleLiquidPoolRockInfo> m_ListRockInPool;
    /// <summary>
    /// Actors currently slowed, each listed once so the modifier is applied once per visit.
    /// </summary>
    private List<ActorLogic> m_ListActorLogic;

    /// <summary>
    /// Kept so UnloadDecor can unsubscribe; it stays null until SetPoolTriggerToDecor is called.
    /// </summary>
    private LiquidPoolSinkRockTrigger m_SinkTrigger;

    public override Coroutine LoadDecor(TDecor aDecor)
    {
        // The lists are created once and reused across loads, and UnloadDecor clears them.
        if (m_ListRockInPool == null)
        {
            m_ListRockInPool = new List<DecorBundleLiquidPoolRockInfo>();
        }

        if (m_ListActorLogic == null)
        {
            m_ListActorLogic = new List<ActorLogic>();
        }

        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    private IEnumerator LoadDecorColliderInternal(TDecor aDecor)
    {
        // The casts below need the mesh that the base load sets up, so that load must finish
        // first.
        yield return base.LoadDecor(aDecor);

        m_DecorTyped = (TDecorLiquidPool)aDecor;
        m_DecorDataMeshTyped = (DecorDataMeshLiquidPool)m_DecorDataMesh;

        m_DecorDataMeshTyped.OnColliderCharacterInsideEnter += OnColliderCharacterInsideEnter;
        m_DecorDataMeshTyped.OnColliderCharacterInsideExit += OnColliderCharacterInsideExit;
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();

        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderCharacterInsideEnter -= OnColliderCharacterInsideEnter;
            m_DecorDataMeshTyped.OnColliderCharacterInsideExit -= OnColliderCharacterInsideExit;
            m_DecorDataMeshTyped = null;
        }

        if (m_SinkTrigger != null)
        {
            m_SinkTrigger.OnRockStartSink -= OnRockStartSink;
            m_SinkTrigger.OnRockStopSink -= OnRockStopSink;
        }

        // Rocks still sinking are destroyed on unload. DestroyRock may raise OnRockDetroyed, which
        // removes entries from this list, so this loop iterates over a copy of it.
        foreach (DecorBundleLiquidPoolRockInfo info in m_ListRockInPool.ToArray())
        {
            info.m_RockHealthScript.DestroyRock(false, false);
        }
        m_ListRockInPool.Clear();

        // Actors still inside at unload get their modifier removed here, because the unsubscribe
        // above stops any later exit event from reaching this loader.
        foreach (ActorLogic actorLogic in m_ListActorLogic)
        {
            actorLogic.RemoveSpeedModifier(m_DecorTyped.characterSpeedStep);
        }
        m_ListActorLogic.Clear();

        // Cleared last because the loop above still reads characterSpeedStep from it.
        m_DecorTyped = null;
    }

    /// <summary>
    /// Only one trigger is remembered, and UnloadDecor unsubscribes from the last one given.
    /// </summary>
    public override void SetPoolTriggerToDecor(LiquidPoolSinkRockTrigger aPoolSinkTrigger)
    {
        m_SinkTrigger = aPoolSinkTrigger;

        m_SinkTrigger.OnRockStartSink += OnRockStartSink;
        m_SinkTrigger.OnRockStopSink += OnRockStopSink;
    }

    void Update()
    {
        // With no rocks tracked, the loop and its use of m_DecorTyped are skipped.
        if (m_ListRockInPool.Count > 0)
        {
            // Walks backwards because DestroyRock can lead to RemoveRockFromList removing entry i,
            // which would shift the later entries during a forward walk.
            for (int i = m_ListRockInPool.Count - 1; i >= 0; i--)
            {
                DecorBundleLiquidPoolRockInfo info = m_ListRockInPool[i];

                // Compares height only; with poolRockFloor at -2, a rock at y -2.0 or lower is
                // rewarded and destroyed, while one at -1.9 is not.
                if (info.m_RockGameObject.transform.position.y <= m_DecorTyped.poolRockFloor)
                {
                    // The reward comes first, while the entry is still in the list.
                    GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);

                    m_ListRockInPool[i].m_RockHealthScript.DestroyRock(false, false);
                }
            }
        }
    }

    private void OnRockStartSink(GameObject aRockGO)
    {
        AddRockInList(aRockGO);

        if (string.IsNullOrEmpty(m_DecorDataMeshTyped.m_RockLandingFX) == false)
        {
            SpawnVFX(m_DecorDataMeshTyped.m_RockLandingFX, aRockGO.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Leaving the sink trigger ends tracking; the trigger has already removed the drag by the time
    /// this runs.
    /// </summary>
    private void OnRockStopSink(GameObject aRockGO)
    {
        RemoveRockFromList(aRockGO);
    }


    private void OnColliderCharacterInsideEnter(ActorLogic aActorLogic)
    {
        AddActorInList(aActorLogic);
    }

    private void OnColliderCharacterInsideExit(ActorLogic aActorLogic)
    {
        RemoveActorFromList(aActorLogic);
    }

    private void AddActorInList(ActorLogic aActorLogic)
    {
        // A character can report enter more than once, for example from several colliders, and
        // this check keeps the modifier applied only once.
        if (m_ListActorLogic.Contains(aActorLogic) == true)
        {
            return;
        }

        aActorLogic.ApplySpeedModifier(m_DecorTyped.characterSpeedMultiplier, m_DecorTyped.characterSpeedStep);
        m_ListActorLogic.Add(aActorLogic);
    }

    private void RemoveActorFromList(ActorLogic aActorLogic)
    {
        if (m_ListActorLogic.Contains(aActorLogic) == true)
        {
            m_ListActorLogic.Remove(aActorLogic);
        }
        // The modifier is removed by characterSpeedStep whether or not the actor was listed.
        aActorLogic.RemoveSpeedModifier(m_DecorTyped.characterSpeedStep);
    }


    private void AddRockInList(GameObject aRockGO)
    {
        // One entry per rock GameObject, so a second start-sink report for the same rock is
        // ignored.
        foreach (DecorBundleLiquidPoolRockInfo info in m_ListRockInPool)
        {
            if (info.m_RockGameObject == aRockGO)
            {
                return;
            }
        }

        DecorBundleLiquidPoolRockInfo newInfo = new DecorBundleLiquidPoolRockInfo();
        newInfo.m_RockGameObject = aRockGO;
        newInfo.m_RockScript = aRockGO.GetComponent<Rock>();
        newInfo.m_RockHealthScript = aRockGO.GetComponent<RockHealth>();

        // These subscriptions keep the list in step with the rock: its destruction or a behavior
        // change removes the entry.
        newInfo.m_RockHealthScript.OnRockDetroyed += OnRockDestroy;
        newInfo.m_RockScript.OnSetRockBehavior += OnSetRockBehavior;
        m_ListRockInPool.Add(newInfo);
    }

    private void OnSetRockBehavior(bool aSetRockBehavior, GameObject aRockGO)
    {
        // A false flag ends the rock's pool behaviour, so its liquid drag is dropped and it is no
        // longer tracked or checked by Update.
        if (aSetRockBehavior == false)
        {
            RockDragHandler rockDragHandler = aRockGO.GetComponent<RockDragHandler>();
            if (rockDragHandler != null)
            {
                rockDragHandler.DisableDrag(RockDragHandlerType.LIQUID_POOL);
            }
            RemoveRockFromList(aRockGO);
        }
    }

    private void OnRockDestroy(GameObject aRockGO)
    {
        RemoveRockFromList(aRockGO);
    }

    private void RemoveRockFromList(GameObject aRockGO)
    {
        // Walks backwards so RemoveAt skips no entries, and every entry for the rock is removed.
        for (int i = m_ListRockInPool.Count - 1; i >= 0; i--)
        {
            if (m_ListRockInPool[i].m_RockGameObject == aRockGO)
            {
                m_ListRockInPool[i].m_RockHealthScript.OnRockDetroyed -= OnRockDestroy;
                m_ListRockInPool[i].m_RockScript.OnSetRockBehavior -= OnSetRockBehavior;
                m_ListRockInPool.RemoveAt(i);
            }
        }
    }
}

/// <summary>
/// Caches a sinking rock's components once on entry, so Update and removal need no component
/// lookups.
/// </summary>
internal class DecorBundleLiquidPoolRockInfo
{
    public GameObject m_RockGameObject;
    public Rock m_RockScript;
    public RockHealth m_RockHealthScript;
}
