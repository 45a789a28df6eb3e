/*
 * Queues notifications and shows them one at a time as screens on the extension layer. Each Show
 * call builds an info with a new Guid, appends it with its screen data to m_Queue and starts
 * ShowNotificationInQueue. That coroutine does nothing while another notification is displayed.
 * When the displayed screen is destroyed, the current fields are cleared and the next queued item
 * is shown. Turning CanDisplayNotification off hides the current notification and puts it back at
 * the end of the queue. While display is off, only items flagged to always show are picked.
 */
using System;
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

[AllalorManager]
public class NotificationManager : ScreenManagerExtention<NotificationManager>
{
	#region Fields

	public RData m_PassiveNotification;
    public RData m_InteractiveNotification;

	public string[] m_NotificationIconsSpriteName;

    public delegate void NotificationTouchCallback(Guid aNotificationID, object aObject);
    public delegate void NotificationDismissCallback(Guid aNotificationID, object aObject, bool aTimedOut = false);

	/// <summary>
	/// True from the moment a notification is chosen until its screen is destroyed or hidden; this
	/// is what stops a second notification loading on top of the first.
	/// </summary>
	private bool m_IsDisplayingNotification;

    private bool m_CanDisplayNotification = true;

	/// <summary>
	/// Found after loading by searching ScreenManager's children for the first INotification
	/// component.
	/// </summary>
	private INotification m_CurrentNotification;
    private NotificationData m_CurrentNotificationData;
    /// <summary>
    /// First in, first out while display is allowed. A notification hidden by
    /// HideCurrentNotification goes back at the end, not the front.
    /// </summary>
    private List<NotificationData> m_Queue = new List<NotificationData>();

    /// <summary>
    /// Starts with an empty handler so DispatchNotificationTouched can raise it without a null
    /// check.
    /// </summary>
    public event NotificationTouched OnNotificationTouched = () => {};
    public event Action<bool> NotificationEnabled;
	#endregion

	#region Methods

    private void HandleOnDisconnect()
    {
        ClearQueue();
    }

    public Guid ShowPassiveNotification(
        string text,
        NotificationIcon aIcon = NotificationIcon.Default,
        NotificationTouchCallback aTouchCallback = null,
        object aObject = null,
        float aDisplayDelay = 3.0f,
        bool aAlwaysShow = false,
        NotificationFlushConditions aFlushCondition = NotificationFlushConditions.NONE)
    {
        Guid newID = Guid.NewGuid();

        // The icon enum value is used as an index into m_NotificationIconsSpriteName, so the array
        // must cover every value used; e.g. an icon whose value is 2 needs at least three names.
        PassiveNotificationInfo info = new PassiveNotificationInfo(
            newID,
            text,
            m_NotificationIconsSpriteName[(int)aIcon],
            aTouchCallback,
            aObject,
            aDisplayDelay,
            aAlwaysShow,
            aFlushCondition);

        AddNotificationInQueue(m_PassiveNotification, info);

        // Returned so the caller can later cancel this notification with RemoveNotification.
        return newID;
    }


    public Guid ShowInteractiveNotification(
        string text,
        NotificationIcon aIcon = NotificationIcon.Default,
        NotificationTouchCallback aTouchCallback = null,
        NotificationDismissCallback aDismissCallback = null,
        object aObject = null,
        float aDisplayDelay = 3.0f,
        bool aAlwaysShow = false,
        NotificationFlushConditions aFlushCondition = NotificationFlushConditions.NONE)
    {
        Guid newID = Guid.NewGuid();

        InteractiveNotificationInfo info = new InteractiveNotificationInfo(
            newID,
            text,
            m_NotificationIconsSpriteName[(int)aIcon],
            aTouchCallback,
            aDismissCallback,
            aObject,
            aDisplayDelay,
            aAlwaysShow,
            aFlushCondition);

        AddNotificationInQueue(m_InteractiveNotification, info);

        return newID;
    }


    public void DispatchNotificationTouched()
    {
        OnNotificationTouched();
    }

    public void LoadingStarted()
    {
        HideCurrentNotification();
    }

    public bool CanDisplayNotification
    {
        get { return m_CanDisplayNotification; }
        set {
            m_CanDisplayNotification = value;
            // This event has no default handler, so it is only raised when a subscriber exists.
            if (NotificationEnabled != null) {
                NotificationEnabled(value);
            }
            
            if (!m_CanDisplayNotification) {
                HideCurrentNotification();
            }
            else {
                // Turning display back on tries to show the next item at once; if one is still
                // showing, ShowNotificationInQueue returns without acting.
                StartCoroutine("ShowNotificationInQueue");
            }
        }
    }

    protected override void HandleScreenManagerOnScreenDestroyed(RData arg1, UIScreen arg2)
    {
        base.HandleScreenManagerOnScreenDestroyed(arg1, arg2);
        // Only the destruction of the current notification's screen frees the slot; other screens
        // destroyed on this manager are ignored here.
        if (m_IsDisplayingNotification && arg2 == m_CurrentNotification)
        {
            m_IsDisplayingNotification = false;
            m_CurrentNotification = null;
            m_CurrentNotificationData = null;

            StartCoroutine("ShowNotificationInQueue");
        }
    }

    protected void AddNotificationInQueue(RData a_ScreenRData, BaseNotificationInfo a_ScreenParam)
    {
        NotificationData notificationData = new NotificationData();
        notificationData.m_ScreenRData = a_ScreenRData;
        notificationData.m_ScreenParam = a_ScreenParam;

        m_Queue.Add(notificationData);

        // Started on every add; the flag check in ShowNotificationInQueue makes extra starts
        // harmless.
        StartCoroutine("ShowNotificationInQueue");
    }

    private System.Collections.IEnumerator ShowNotificationInQueue()
    {
        if (!m_IsDisplayingNotification)
        {
            NotificationData data = SelectNextNotification();

            if (data != null)
            {
                // Set before the load yields, so a call arriving while the screen is still loading
                // finds the slot taken.
                m_IsDisplayingNotification = true;
        
                AudioController.Play(ESoundFX.Special.ToString());

                yield return StartCoroutine(OnScreenLoaded(data.m_ScreenRData, data.m_ScreenParam, m_ExtentionLayer));

                m_CurrentNotification = ScreenManager.Instance.GetComponentInChildren(typeof(INotification)) as INotification;
                m_CurrentNotificationData = data;
            }
        }
    }

    /// <summary>
    /// Selects next valid notification, given the current state of the notification system
    /// </summary>
    /// <returns>The next notification.</returns>
    private NotificationData SelectNextNotification()
    {
        NotificationData data = null;
        if (m_Queue.Count > 0)
        {
            // Dig queue and pull out next notification to display
            if (m_CanDisplayNotification)
            {
                // Example: with A, B, C queued and display allowed, A is returned and B becomes
                // the head.
                data = m_Queue[0];
                m_Queue.RemoveAt(0);
            }
            else
            {
                // If notification can NOT be displayed, those notification that should always be displayed anyway
                for (int i = 0; i < m_Queue.Count; i++)
                {
                    // Example: with display off and A (normal), B (always show), C (always show)
                    // queued, B is returned and A and C stay. If no item is flagged, null is
                    // returned.
                    if (m_Queue[i].m_ScreenParam.m_AlwaysShow)
                    {
                        data = m_Queue[i];
                        m_Queue.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        return data;
    }

    private void HideCurrentNotification()
    {
        // A notification already in its outro has IsValid false, so it is left to finish and is
        // not re-queued.
        if (m_CurrentNotification != null && m_CurrentNotification.IsValid)
        {
            m_CurrentNotification.Hide();
            m_IsDisplayingNotification = false;
            m_CurrentNotification = null;

            // Re-insert currently displayed notification in queue to be displayed later
            m_Queue.Add(m_CurrentNotificationData);
            m_CurrentNotificationData = null;
        }
    }

    public void RemoveNotification(Guid aNotificationID)
    {
        // If the ID belongs to the screen on display, that screen plays its outro. Otherwise the
        // first queued item with that ID is dropped. An unknown ID does nothing.
        if (m_IsDisplayingNotification && m_CurrentNotification != null && aNotificationID == m_CurrentNotification.ID)
        {
            m_CurrentNotification.StopNotification();
        }
        else
        {
            for (int i = 0; i < m_Queue.Count; i++)
            {
                if (m_Queue[i].m_ScreenParam.m_ID == aNotificationID)
                {
                    m_Queue.RemoveAt(i);
                    return; // Removing one item at a time for now
                }
            }
        }
    }

    public void ClearQueue()
    {
        m_Queue.Clear();
    }

    private void FlushNotifications(NotificationFlushConditions aFlushCondition) {
        if (m_IsDisplayingNotification 
            && m_CurrentNotificationData != null
            && m_CurrentNotificationData.m_ScreenParam != null
            && m_CurrentNotificationData.m_ScreenParam.m_FlushCondition == aFlushCondition) {
            m_CurrentNotification.StopNotification();
        }
        else {
            // Walks backwards so RemoveAt only shifts items already checked. If the displayed
            // notification matched above, it alone is stopped and queued matches stay.
            for (int i = m_Queue.Count - 1; i >= 0; --i) {
                if (m_Queue[i].m_ScreenParam.m_FlushCondition == aFlushCondition) {
                    m_Queue.RemoveAt(i);
                }
            }
        }
    }

    public delegate void NotificationTouched();

	#endregion
}

[System.Serializable]
public class NotificationData
{
    public RData m_ScreenRData;
    public BaseNotificationInfo m_ScreenParam;
}
