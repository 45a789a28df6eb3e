/*
 * Relays the trigger collider of the rock-animation decor. A collider carrying RockHealth raises
 * OnColliderInsideEnter or OnColliderInsideExit, and entering also plays the sound named by
 * m_SfxToPlay's enum name. The remaining fields are scene references read by
 * DecorBundleLoaderRockAnimation.
 */
using UnityEngine;
using System;

public class DecorDataMeshRockAnimation : DecorDataMeshBase 
{
    /// <summary>
    /// The defaults are empty lambdas, so raising works without subscribers.
    /// </summary>
    public System.Action OnColliderTriggered = () => { };
    public System.Action<RockHealth> OnColliderInsideEnter = (RockHealth a) => { };
    public System.Action<RockHealth> OnColliderInsideExit = (RockHealth a) => { };

    public Animator m_Animator;
    public GameObject m_RockContainer;
    public DecorRockAnimationListener m_AnimEventListener;
    public Vector3 m_ForceToApply;
    public ESoundFX m_SfxToPlay;

    private void OnTriggerEnter (Collider aOtherCollider)
    {
        RockHealth lRockHealth = aOtherCollider.GetComponent<RockHealth>();

        if (lRockHealth != null)
        {
            OnColliderInsideEnter(lRockHealth);

            BelmeZa.AudioManager.Instance.PlaySound(m_SfxToPlay.ToString());
        }
    }

    private void OnTriggerExit(Collider aOtherCollider)
    {
        RockHealth lRockHealth = aOtherCollider.GetComponent<RockHealth>();

        if (lRockHealth != null)
        {
            OnColliderInsideExit(lRockHealth);
        }
    }
}
