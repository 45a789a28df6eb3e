/*
 * Provides methods that an animation event can call by name with one string argument; each accepts
 * the argument and returns without doing anything.
 */
using UnityEngine;

public class AnimEventListenerLoading : MonoBehaviour
{
    #region PUBLIC

    public void AnimationEnd(string aAnim)
    {
    }

    public void AnimationTrigger(string aTriggerName)
    {
    }

    public void EnableCollider(string aColliderName)
    {
    }

    public void DisableCollider(string aColliderName)
    {
    }

    public void PlaySoundFX(string aSoundName)
    {
    }

    public void PlaySoundVO(string aVOName)
    {
    }

    public void PlayVfx(string aVfxName)
    {
    }
    #endregion
}
