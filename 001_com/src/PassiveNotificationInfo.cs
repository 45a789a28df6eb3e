/*
 * Info type for passive notifications; it adds nothing and passes every argument, including the
 * flush condition, to the base.
 */
using System;

public class PassiveNotificationInfo : BaseNotificationInfo
{
    public PassiveNotificationInfo(Guid aID, string a_Text, string a_IconSpriteName, NotificationManager.NotificationTouchCallback aTouchCallback, object aObject, float aAnimationDelay, bool aAlwaysShow, NotificationFlushConditions aFlushCondition) : base(aID, a_Text, a_IconSpriteName, aTouchCallback, aObject, aAnimationDelay, aAlwaysShow, aFlushCondition)
    {
    }
}
