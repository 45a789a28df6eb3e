/*
 * Sorts collisions on a destructible mesh into character contacts and other hits and raises one
 * event for each, which the destructible loader counts. Its fields name the animation, renderers,
 * colliders, sound, effect and arrow that the loader drives.
 */
using UnityEngine;
using System.Collections.Generic;

#region Datas
public class DecorDataMeshDestructible : DecorDataMeshBase
{
    public Animator m_Animator;
    public Animation m_Animation;
    public List<Renderer> m_SpecialRenderer;
    public List<Collider> m_RockColliderToDisable;
    public ESoundFX m_SfxToPlay;
    public string m_VfxToPlayOnDespawn;
    public GameObject m_DecorArrow;

    public System.Action<float> OnColliderTriggered = delegate (float v) { };
    public System.Action<ActorLogic> OnColliderCharacterTriggered = delegate (ActorLogic p) { };

    void OnCollisionEnter(Collision aCollision)
    {
        // Searched in parents, so a hit on any child collider of a character counts as that
        // character.
        ActorLogic actorLogic = aCollision.gameObject.GetComponentInParent<ActorLogic>();
        if (actorLogic != null)
        {
            OnColliderCharacterTriggered(actorLogic);
        }
        else
        {
            // Closing speed along the first contact's normal; a normal of (0,1,0) with a relative
            // velocity of (2,5,0) gives 5.
            float velocity = Vector3.Dot(aCollision.contacts[0].normal, aCollision.relativeVelocity);
            OnColliderTriggered(velocity);
        }
    }
}

#endregion
