using UnityEngine;

/// <summary>
/// Stand-in for the Android push-notification plugin, a device service: it only records whether
/// the device is registered for push notifications.
/// </summary>
public class PushNotificationsAndroid : MonoBehaviour
{
	public bool IsRegistered { get; private set; }

	public void registerForPushNotifications()
	{
		IsRegistered = true;
	}

	public void unregisterForPushNotifications()
	{
		IsRegistered = false;
	}
}
