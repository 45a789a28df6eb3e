/*
 * Holds everything a notification screen needs: its ID, text and icon sprite name, an optional
 * touch callback, an opaque object passed back to that callback, the display delay, whether it
 * stays shown, and the condition under which the manager may flush it.
 */
using System;

public class BaseNotificationInfo
{
    public NotificationManager.NotificationTouchCallback m_TouchCallback = null;
    public Guid m_ID;
    public string m_Text;
    public string m_IconSpriteName;
    public object m_Object;
    public float m_AnimationDelay;
    public bool m_AlwaysShow;
    public NotificationFlushConditions m_FlushCondition = NotificationFlushConditions.NONE;

    public BaseNotificationInfo(Guid aID, string a_Text, string a_IconSpriteName, NotificationManager.NotificationTouchCallback aTouchCallback, object aObject, float aAnimationDelay, bool aAlwaysShow, NotificationFlushConditions aFlushCondition = NotificationFlushConditions.NONE)
    {
        m_ID = aID;
        m_Text = a_Text;
        m_IconSpriteName = a_IconSpriteName;
        m_TouchCallback = aTouchCallback;
        m_Object = aObject;
        m_AnimationDelay = aAnimationDelay;
        m_AlwaysShow = aAlwaysShow;
        m_FlushCondition = aFlushCondition;
    }
}
