/*
 * Base screen that loads a StatusDisplay prefab, places it at m_PositionStatus using
 * m_CameraReference and sends its clicks to the virtual OnStatusPanelButton. Init skips this when
 * the tutorial hides the status and otherwise returns the loading coroutine. Hide unsubscribes and
 * destroys the instance.
 */
using BelmeZa;

using System.Collections;

using UnityEngine;

public class GarageOutsideStatusDisplayBase : UIScreen
{
    public Transform m_PositionStatus;
    private GameObject m_StatusGO;

    public RData m_StatusDisplayUI;

    public Camera m_CameraReference;

    public StatusDisplay m_StatusDisplay;

    public bool m_CanShowEmote = true;

    public virtual Coroutine Init()
    {
        if(MonoSingleton<TutorialManager>.Instance.m_HideStatusDisplay)
        {
            // Returning null still lets callers yield the result.
            return null;
        }

        return StartCoroutine(DisplayStatus());
    }

    public virtual void Display()
    {
        // Unlike Init, this ignores the tutorial flag.
        StartCoroutine(DisplayStatus());
    }

    public virtual void Hide()
    {
        if (m_StatusGO != null)
        {
            StatusDisplay lStatus = m_StatusGO.GetComponent<StatusDisplay>();
            lStatus.OnDisplayClick -= OnStatusPanelButton;
            lStatus.Hide();
            Destroy(m_StatusGO);
            m_StatusGO = null;
        }
    }

    public virtual void OnStatusPanelButton()
    { }

    private IEnumerator DisplayStatus()
    {
        yield return m_StatusDisplayUI.Load();
        m_StatusGO = (GameObject)Instantiate(m_StatusDisplayUI.target);
        // The resource is released right after cloning. m_CanShowEmote is copied before
        // StatusDisplay.Init, so a subclass must set it before this runs.
        m_StatusDisplayUI.Dispose();

        m_StatusDisplay = m_StatusGO.GetComponent<StatusDisplay>();
        m_StatusDisplay.m_CanShowEmote = m_CanShowEmote;
        m_StatusDisplay.OnDisplayClick += OnStatusPanelButton;
        m_StatusDisplay.Init(m_CameraReference, m_PositionStatus.position);
    }
}
