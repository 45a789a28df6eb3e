/*
 * Fades a widget in or out when FillDelayUI reports a fill status change, moving its alpha by
 * m_SpeedDisplay each frame.
 */
using UnityEngine;

using System.Collections;

public class LevelFillProgress : FillDelayUI
{
    public UIWidget m_UIToDisplay;
    public float m_SpeedDisplay;

    protected override void ChangeFillStatus(bool aIsEnable)
    {
        // Stops any fade in progress so a fade in and a fade out never run together.
        StopAllCoroutines();
        if (aIsEnable)
        {
            StartCoroutine(DisplayUI());
        }
        else
        {
            StartCoroutine(HideUI());
        }
    }

    private IEnumerator DisplayUI()
    {
        while (m_UIToDisplay.alpha < 1f)
        {
            // For example, a speed of 0.25 takes alpha from 0 to 1 in four frames. The assignment
            // after the loop clamps any overshoot.
            m_UIToDisplay.alpha += m_SpeedDisplay;
            yield return 0;
        }

        m_UIToDisplay.alpha = 1f;
    }

    private IEnumerator HideUI()
    {
        while (m_UIToDisplay.alpha > 0)
        {
            m_UIToDisplay.alpha -= m_SpeedDisplay;
            yield return 0;
        }

        m_UIToDisplay.alpha = 0;
    }
}
