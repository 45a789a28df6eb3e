/*
 * Adds dismissal to the base notification. OnDiscard plays the button sound and calls the info's
 * dismiss callback with the ID, the stored object and a timed-out flag. It then clears both
 * callbacks so neither can fire again, and stops the screen.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

public class InteractiveNotification : BaseNotification<InteractiveNotificationInfo>
{
    public InteractiveNotification()
	{
	}

    protected override IEnumerator Start()
    {
        StartingNotification();

        m_Tween.Play(m_TweenInName);
        float waitingTime = Mathf.Max(0.0f, m_TimeToBeforeHide);
        yield return new WaitForSeconds(waitingTime);

        if(!m_NotificationInfo.m_AlwaysShow)
        {
            StartCoroutine("Stop");
            // When the display time runs out on a notification that is not always shown, the
            // dismiss callback gets true, so callers can tell a timeout from a user's discard.
            OnDiscard(true);
        }
    }

    virtual public void OnDiscard(bool aTimedOut = false)
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.Button.ToString());

        if (m_NotificationInfo.m_DismissCallback != null)
        {
            m_NotificationInfo.m_DismissCallback(ID, m_NotificationInfo.m_Object, aTimedOut);
            m_NotificationInfo.m_TouchCallback = null;
            m_NotificationInfo.m_DismissCallback = null;
        }
        StartCoroutine("Stop");
    }

    virtual public void OnDiscard()
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.Button.ToString());

        if (m_NotificationInfo.m_DismissCallback != null)
        {
            m_NotificationInfo.m_DismissCallback(ID, m_NotificationInfo.m_Object, false);
            m_NotificationInfo.m_TouchCallback = null;
            m_NotificationInfo.m_DismissCallback = null;
        }
        StartCoroutine("Stop");
    }
}
