/*
 * Extends the base info with a dismiss callback, which InteractiveNotification calls on discard or
 * timeout. Every other argument goes straight to the base constructor.
 */
using System;

public class InteractiveNotificationInfo : BaseNotificationInfo
{
    public NotificationManager.NotificationDismissCallback m_DismissCallback;

    public InteractiveNotificationInfo(Guid aID, string a_Text, string a_IconSpriteName, NotificationManager.NotificationTouchCallback aTouchCallback, NotificationManager.NotificationDismissCallback aDismissCallback, object aObject, float aAnimationDelay, bool aAlwaysShow, NotificationFlushConditions aFlushCondition) : base(aID, a_Text, a_IconSpriteName, aTouchCallback, aObject, aAnimationDelay, aAlwaysShow, aFlushCondition)
    {
        m_DismissCallback = aDismissCallback;
    }
}
