/*
 * Notification screens show a text and an icon taken from their info object, play an intro tween
 * and wait. Unless the info asks to stay shown, they then play an outro tween and remove
 * themselves through ScreenManager. InitInfos must run before Start, because Start reads the show
 * flag and the delay that InitInfos copies from the info. A touch while the notification is valid
 * starts the same Stop path and fires the info's touch callback once. Subclasses hook in through
 * StartingNotification and NotificationStopped.
 */
using System;
using BelmeZa;
using System.Collections;
using UnityEngine;

public class BaseNotification<T> : BelmeZa.UIScreen, INotification where T : BaseNotificationInfo
{
    public UILabel m_TextLabel;
    public UISprite m_Icon;
    public AllalorTween m_Tween;
    public T m_NotificationInfo;

    /// <summary>
    /// Set true by InitInfos and false as soon as Stop begins, so touches during the outro are
    /// ignored and the manager's HideCurrentNotification leaves a leaving notification alone.
    /// </summary>
    protected bool m_IsValid = false;

    protected float m_TimeToBeforeHide = 3.0f;

    public string m_TweenInName = "tween_in";
    public string m_TweenOutName = "tween_out";

    public BaseNotification()
	{
	}

    public override void InitInfos(object a_Infos)
    {
        base.InitInfos (a_Infos);

        // The cast throws if the screen is handed an info of another type, e.g. a passive info
        // given to an interactive screen.
        m_NotificationInfo = (T)a_Infos;

        m_TextLabel.text = m_NotificationInfo.m_Text;
        m_Icon.spriteName = m_NotificationInfo.m_IconSpriteName;
        m_TimeToBeforeHide = m_NotificationInfo.m_AnimationDelay;

        m_IsValid = true;
    }

    virtual protected IEnumerator Start()
    {
        StartingNotification();

        m_Tween.Play(m_TweenInName);
        // A negative delay is clamped to zero, so the outro decision follows the intro without
        // waiting.
        float waitingTime = Mathf.Max(0.0f, m_TimeToBeforeHide);
        yield return new WaitForSeconds(waitingTime);

        if(!m_NotificationInfo.m_AlwaysShow)
        {
            StartCoroutine("Stop");
        }
    }

    public IEnumerator Stop()
    {
        m_IsValid = false;

        m_Tween.Play(m_TweenOutName);
        float waitTime = m_Tween.GetTweenDuration(m_TweenOutName);

        yield return new WaitForSeconds(waitTime);

        StopAllCoroutines();

        ScreenManager.Instance.HideScreen(this);

        NotificationStopped();
    }

    virtual public void OnTouch()
    {
        if(m_IsValid)
        {
            StartCoroutine("Stop");

            if (m_NotificationInfo.m_TouchCallback != null)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.Button.ToString());

                MonoSingleton<NotificationManager>.Instance.DispatchNotificationTouched();
                m_NotificationInfo.m_TouchCallback(ID, m_NotificationInfo.m_Object);
                // Cleared after the call so the same info can never fire its touch callback twice.
                m_NotificationInfo.m_TouchCallback = null;
            }
        }      
    }

    virtual protected void StartingNotification() { }
    virtual protected void NotificationStopped() { }
    
    virtual public void Hide()
    {
        if (ScreenManager.Instance.ContainsScreen(this))
        {
            ScreenManager.Instance.HideScreen(this);
        }
    }
    
    virtual public void StopNotification()
    {
        StartCoroutine("Stop");
    }
    
    public Guid ID
    {
        get { return m_NotificationInfo.m_ID; }
    }

    public bool IsValid
    {
        get { return m_IsValid; }
    }
}
