/*
 * Reports rocks entering and leaving this mesh's trigger volume through two events, passing each
 * rock's RockHealth. Colliders without a RockHealth on their own object are ignored. The events
 * start as empty delegates, so raising them needs no null check.
 */
using UnityEngine;
using System;
using BelmeZa;


internal class DecorBundleContainerRockInfo
{
    public RockHealth m_RockHealth;
    public float m_TimeToTrigger;

}
#region Datas
public class DecorDataMeshContainer : DecorDataMeshBase
{
    public System.Action<RockHealth> OnColliderInsideEnter = delegate (RockHealth p) { };
    public System.Action<RockHealth> OnColliderInsideExit = delegate (RockHealth p) { };


    void OnTriggerEnter(Collider aOtherCollider)
    {
        RockHealth rockHealth = aOtherCollider.GetComponent<RockHealth>();

        if (rockHealth != null)
        {
            OnColliderInsideEnter(rockHealth);
        }
    }

    void OnTriggerExit(Collider aOtherCollider)
    {
        RockHealth rockHealth = aOtherCollider.GetComponent<RockHealth>();

        if (rockHealth != null)
        {
            OnColliderInsideExit(rockHealth);
        }
    }
}
#endregion
