/*
 * Fires a random Animator trigger from m_ListRandomTrigger after random waits between
 * m_MinWaitingTime and m_MaxWaitingTime, for as long as the object runs. Start clears every listed
 * trigger, then starts one coroutine that waits, fires a trigger and waits again. The public
 * handlers take animation-event string arguments and do nothing with them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingAnimationController : MonoBehaviour
{
    public Animator m_Animator;
    public List<string> m_ListRandomTrigger;
    public float m_MinWaitingTime;
    public float m_MaxWaitingTime;

    /// <summary>
    /// Loop condition for the coroutine; in this class only Start sets it, to true.
    /// </summary>
    private bool m_PlayRandomTrigger;

    // Use this for initialization
    void Start ()
    {
        m_PlayRandomTrigger = true;
        // Clears triggers that may already be set, so none of them fires before the first random
        // choice.
        ResetAllInteractions();
        StartCoroutine(PlayRandomTrigger());
    }
	
    private void ResetAllInteractions()
    {
        foreach(var lTrigger in m_ListRandomTrigger)
        {
            m_Animator.ResetTrigger(lTrigger);
        }
    }

    IEnumerator PlayRandomTrigger()
    {
        // The first trigger fires only after one full random wait, not on the first frame.
        yield return new WaitForSeconds(RandomWaitingTime());

        while (m_PlayRandomTrigger)
        {
            SetRandomTrigger();
            yield return new WaitForSeconds(RandomWaitingTime());
        }
    }

    private void SetRandomTrigger()
    {
        // Integer Range excludes its upper bound, so 3 triggers give index 0, 1 or 2; with an
        // empty list Range returns 0 and the list index throws.
        int lRandom = UnityEngine.Random.Range(0, m_ListRandomTrigger.Count);
        m_Animator.SetTrigger(m_ListRandomTrigger[lRandom]);
    }

    private float RandomWaitingTime()
    {
        // Float Range includes both ends, so 2 and 5 give any wait from 2 to 5 seconds.
        return UnityEngine.Random.Range(m_MinWaitingTime, m_MaxWaitingTime);
    }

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

    #endregion
}
