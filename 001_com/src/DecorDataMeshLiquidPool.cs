/*
 * Reports characters entering and leaving the pool's trigger volume, which the liquid pool loader
 * turns into a speed modifier, and plays the pool sound on each entry.
 */
using UnityEngine;
using BelmeZa;

#region Datas
public class DecorDataMeshLiquidPool : DecorDataMeshBase
{
    public string m_RockLandingFX;
  
    public ESoundFX m_SfxToPlay;
    public ETerrainType m_TerrainType;

    public System.Action OnColliderTriggered = delegate () { };
    public System.Action<ActorLogic> OnColliderCharacterInsideEnter = delegate (ActorLogic p) { };
    public System.Action<ActorLogic> OnColliderCharacterInsideExit = delegate (ActorLogic p) { };


    void OnTriggerEnter(Collider aOtherCollider)
    {
        // Colliders without a rigidbody are ignored. ActorLogic is looked up on the rigidbody's
        // object, so a character's child colliders resolve to the same actor and may report it
        // more than once.
        if (aOtherCollider.attachedRigidbody != null)
        {
            ActorLogic actorLogic = aOtherCollider.attachedRigidbody.gameObject.GetComponent<ActorLogic>();
            if (actorLogic != null)
            {
                OnColliderCharacterInsideEnter(actorLogic);
                AudioManager.Instance.PlaySound(m_SfxToPlay.ToString());
            }
        }
    }

    void OnTriggerExit(Collider aOtherCollider)
    {
        if (aOtherCollider.attachedRigidbody != null)
        {
            ActorLogic actorLogic = aOtherCollider.attachedRigidbody.gameObject.GetComponent<ActorLogic>();
            if (actorLogic != null)
            {
                OnColliderCharacterInsideExit(actorLogic);
            }
        }
    }
}
#endregion
