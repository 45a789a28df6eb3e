/*
 * Grants experience whenever a rock hits the decor's collider mesh, at most once per cooldown. It
 * waits for the base load, subscribes to the mesh's collision event, and Update counts the
 * cooldown down to zero.
 */
using System.Collections;
using com.garrarel.dinotrux.decor;
using BelmeZa;
using UnityEngine;

public class DecorBundleLoaderCollider : DecorBundleLoaderBase
{
    DecorDataMeshCollider m_DecorDataMeshTyped;
    float m_CooldownTrigger = 0;

    public override Coroutine LoadDecor(TDecor aDecor)
    {
        return StartCoroutine(LoadDecorColliderInternal(aDecor));
    }

    IEnumerator LoadDecorColliderInternal(TDecor aDecor)
    {
        yield return base.LoadDecor(aDecor);
        m_DecorDataMeshTyped = (DecorDataMeshCollider)m_DecorDataMesh;
        m_DecorDataMeshTyped.OnColliderTriggered += OnColliderTriggered;
    }

    void Update()
    {
        if (m_CooldownTrigger > 0)
        {
            m_CooldownTrigger -= Time.deltaTime;

            if (m_CooldownTrigger < 0)
            {
                m_CooldownTrigger = 0;
            }
        }
    }

    public override void UnloadDecor()
    {
        base.UnloadDecor();
        if (m_DecorDataMeshTyped != null)
        {
            m_DecorDataMeshTyped.OnColliderTriggered -= OnColliderTriggered;
            m_DecorDataMeshTyped = null;
        }
    }

    void OnColliderTriggered(Transform aTransform)
    {
        // The cooldown is read from the mesh at each accepted hit, so a value of 0 rewards every
        // collision.
        if (m_CooldownTrigger <= 0)
        {
            m_CooldownTrigger = m_DecorDataMeshTyped.m_CooldownXpTrigger;
            GiveExperience(aTransform);
        }
    }
}
