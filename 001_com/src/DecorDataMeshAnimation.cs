/*
 * Mesh component for animated decors, holding the animator, optional toggle object and reward
 * cooldown; it raises OnColliderTriggered with the transform of any colliding object carrying a
 * RockHealth.
 */
using UnityEngine;

public class DecorDataMeshAnimation : DecorDataMeshBase
{
    public Animator m_Animator;
    public GameObject m_GoToggle;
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
