/*
 * Drives a decor piece that catches rocks. After the base load it listens to the mesh's trigger
 * zone, queues each entering rock with a deadline, and on Update starts the animation for one rock
 * whose delay has passed. While the animator plays, the rock is parented to the mesh's container
 * with its behaviour off. The animation event relayed by DecorRockAnimationListener then returns
 * the rock to its old parent and launches it with an impulse. Experience is granted at the start
 * or at the end depending on isRewardAtAnimEnd, and m_PlayingAnimation keeps it to one rock at a
 * time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DecorBundleLoaderRockAnimation : DecorBundleLoaderBase
{
    private const string TRIGGER_NAME = "TriggerAnimation";

    private com.garrarel.dinotrux.decor.TDecorRockAnimation m_DecorTyped;
    private DecorDataMeshRockAnimation m_DecorDataMeshTyped;
    private List<DecorBundleRockAnimationRockInfo> m_ListRockCollided;

    private bool m_PlayingAnimation;
    private RockHealth m_RockToHandle;
    private Transform m_OldTransformParent;

    public override Coroutine LoadDecor(com.garrarel.dinotrux.decor.TDecor aDecor)
    {
        // Created once and reused across loads; UnloadDecor clears it rather than dropping it.
        if (m_ListRockCollided == null)
        {
            m_ListRockCollided = new List<DecorBundleRockAnimationRockInfo>();
        }
        

        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    private IEnumerator LoadDecorColliderInternal(com.garrarel.dinotrux.decor.TDecor aDecor)
    {
        // Waiting for the base load first makes m_DecorDataMesh available. The two casts require
        // the rock-animation decor and mesh types.
        yield return base.LoadDecor(aDecor);
        m_DecorTyped = (com.garrarel.dinotrux.decor.TDecorRockAnimation)aDecor;
        m_DecorDataMeshTyped = (DecorDataMeshRockAnimation)m_DecorDataMesh;

        m_DecorDataMeshTyped.OnColliderInsideEnter += OnColliderInsideEnter;
        m_DecorDataMeshTyped.OnColliderInsideExit += OnColliderInsideExit;
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();

        m_PlayingAnimation = false;
        m_DecorTyped = null;

        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderInsideEnter -= OnColliderInsideEnter;
            m_DecorDataMeshTyped.OnColliderInsideExit -= OnColliderInsideExit;
            m_DecorDataMeshTyped = null;
        }

        // Rocks still queued, and a rock held mid-animation, are destroyed so that none outlives
        // the decor.
        foreach (DecorBundleRockAnimationRockInfo lInfo in m_ListRockCollided)
        {
            lInfo.m_RockHealth.DestroyRock(false, false);
        }

        m_ListRockCollided.Clear();

        if (m_RockToHandle != null)
        {
            m_RockToHandle.DestroyRock(false, false);
            m_RockToHandle = null;
        }
    }

    private void TriggerStartAnimation(RockHealth aRockHealth)
    {
        m_RockToHandle = aRockHealth;
        m_OldTransformParent = m_RockToHandle.gameObject.transform.parent;
        // worldPositionStays is true here, but the position writes below then place the rock at
        // the container's origin. The old parent is saved so OnRockAnimationTrigger can restore
        // it.
        m_RockToHandle.gameObject.transform.SetParent(m_DecorDataMeshTyped.m_RockContainer.transform, true);
        m_RockToHandle.gameObject.GetComponent<Rock>().SetRockBehavior(false);

        m_RockToHandle.gameObject.transform.position = Vector3.zero;
        m_RockToHandle.gameObject.transform.localPosition = Vector3.zero;

        if (!m_DecorTyped.isRewardAtAnimEnd)
        {
            GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);
        }

        m_DecorDataMeshTyped.m_Animator.SetTrigger(TRIGGER_NAME);

        m_PlayingAnimation = true;
        // Subscribed once per started rock; the handler removes itself, so each animation event
        // releases one rock.
        m_DecorDataMeshTyped.m_AnimEventListener.OnRockTrigger += OnRockAnimationTrigger;
    }

    private void OnRockAnimationTrigger()
    {
        m_DecorDataMeshTyped.m_AnimEventListener.OnRockTrigger -= OnRockAnimationTrigger;

        // The order is: reparent, re-enable the rock behaviour, then push with m_ForceToApply as a
        // world-space impulse. The rock needs both Rock and Rigidbody components.
        m_RockToHandle.gameObject.transform.SetParent(m_OldTransformParent);
        m_RockToHandle.gameObject.GetComponent<Rock>().SetRockBehavior(true);
        m_RockToHandle.gameObject.GetComponent<Rigidbody>().AddForce(m_DecorDataMeshTyped.m_ForceToApply, ForceMode.Impulse);

        if (m_DecorTyped.isRewardAtAnimEnd)
        {
            GiveExperience(m_DecorDataMeshTyped.m_FxSpawnTransform);
        }

        m_RockToHandle = null;
        m_OldTransformParent = null;
        // Clearing the flag lets Update resume scanning the queue on the next frame.
        m_PlayingAnimation = false;        
    }

    private void Update()
    {
        if (!m_PlayingAnimation)
        {
            CheckRockInZone();
        }
    }

    private void CheckRockInZone()
    {
        if (m_ListRockCollided.Count > 0)
        {
            // Walks backwards so that RemoveAt does not skip entries. Null or inactive rocks are
            // pruned, and the break means at most one animation starts per frame.
            for (int i = m_ListRockCollided.Count - 1; i >= 0; --i)
            {
                if (m_ListRockCollided[i].m_RockHealth != null && m_ListRockCollided[i].m_RockHealth.isActiveAndEnabled)
                {
                    // Uses unscaled real time: a rock entering at 10.0 s with rockActivatorDelay 2
                    // starts at the first idle Update at or after 12.0 s. Rocks that arrive during
                    // an animation stay in the list and wait.
                    if (Time.realtimeSinceStartup >= m_ListRockCollided[i].m_TimeToTrigger)
                    {
                        TriggerStartAnimation(m_ListRockCollided[i].m_RockHealth);
                        m_ListRockCollided.RemoveAt(i);
                        break;
                    }
                }
                else
                {
                    m_ListRockCollided.RemoveAt(i);
                }
            }
        }
    }

    private void OnColliderInsideEnter(RockHealth aRockHealth)
    {
        AddRockInList(aRockHealth);
    }

    private void OnColliderInsideExit(RockHealth aRockHealth)
    {
        RemoveRockFromList(aRockHealth);
    }

    private void AddRockInList(RockHealth aRockHealth)
    {
        foreach (DecorBundleRockAnimationRockInfo lInfo in m_ListRockCollided)
        {
            // A rock that is already queued keeps its first deadline, so re-entering without an
            // exit does not restart the delay.
            if (lInfo.m_RockHealth == aRockHealth)
            {
                return;
            }
        }

        DecorBundleRockAnimationRockInfo lNewInfo = new DecorBundleRockAnimationRockInfo();
        lNewInfo.m_RockHealth = aRockHealth;
        lNewInfo.m_TimeToTrigger = Time.realtimeSinceStartup + m_DecorTyped.rockActivatorDelay;
        m_ListRockCollided.Add(lNewInfo);
    }

    private void RemoveRockFromList(RockHealth aRockHealth)
    {
        // Leaving the zone before the deadline cancels the pending trigger; every matching entry
        // is removed.
        for (int i = m_ListRockCollided.Count - 1; i >= 0; --i)
        {
            if (m_ListRockCollided[i].m_RockHealth == aRockHealth)
            {
                m_ListRockCollided.RemoveAt(i);
            }
        }
    }
}

/// <summary>
/// Pairs a rock in the zone with the realtimeSinceStartup value at which it may be triggered.
/// </summary>
internal class DecorBundleRockAnimationRockInfo
{
    public RockHealth m_RockHealth;
    public float m_TimeToTrigger;
}
