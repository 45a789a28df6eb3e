/*
 * Collider mesh variant that reports collisions by objects carrying a RockHealth, passing their
 * transform, and holds the cooldown the loader applies.
 */
using UnityEngine;

public class DecorDataMeshCollider : DecorDataMeshBase
{
    public float m_CooldownXpTrigger;

    public System.Action<Transform> OnColliderTriggered = (a) => { };

    void OnCollisionEnter(Collision aCollision)
    {
        RockHealth rockHealth = aCollision.gameObject.GetComponent<RockHealth>();
        if (rockHealth != null)
        {
            OnColliderTriggered(aCollision.gameObject.transform);
        }
    }
}
