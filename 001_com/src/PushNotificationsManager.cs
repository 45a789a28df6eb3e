/*
 * Adds the Android push component in Init and forwards register and unregister calls to it; both
 * calls need Init to have run first.
 */
using UnityEngine;
using BelmeZa;

public class PushNotificationsManager : MonoSingleton<PushNotificationsManager>
{
    Component m_PushNotifSystem;

    protected override void Init()
    {
        m_PushNotifSystem = this.gameObject.AddComponent<PushNotificationsAndroid>();
    }

    public void RegisterNotification()
    {
        ((PushNotificationsAndroid)m_PushNotifSystem).registerForPushNotifications();
    }

    public void UnregisterNotification()
    {
        ((PushNotificationsAndroid)m_PushNotifSystem).unregisterForPushNotifications();
    }
}
