/*
 * Interaction panel for a garage character. When no tutorial is active, Init shows the
 * Dinotrux-only objects; it then tracks the ore count and returns the base class Init for
 * Dinotrux, or a one-frame coroutine otherwise. Button presses are raised as events, and the feed
 * buttons and status panel are gated by the ore quantity and by EnableInteractionButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class GarageInsideInteraction : GarageOutsideStatusDisplayBase
{
    public event Action OnBackClick = delegate { };
    public event Action OnRepairClick = delegate { };
    public event Action OnWashClick = delegate { };
    public event Action OnFeedClick = delegate { };
    public event Action OnTalkClick = delegate { };
    public event Action OnPlayAreaClick = delegate { };
    public event Action OnStatusClick = delegate { };

    public UILabel m_QuantityOreLabel;
    public List<GameObject> m_ListDisplayOnDinotrux;
    public List<GameObject> m_ListGoTalkMode;
    public List<GameObject> m_ListButtonInteraction;
    public GameObject m_EatButton;
    public GameObject m_RepairBtn;
    public GameObject m_Blocker;

    /// <summary>
    /// Cleared by EnableInteractionButton(false), which also sets m_ForceDisabled; both stay that
    /// way until it is called with true.
    /// </summary>
    private bool m_StatusClickEnabled = true;
    private bool m_ForceDisabled;

    public Coroutine Init(CharacterTypeDisplay aTypeDisplay)
    {
        bool isDinotrux = aTypeDisplay == CharacterTypeDisplay.DINOTRUX;
        // During a tutorial these objects are left as they are.
        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialActive())
        {
            foreach (var o in m_ListDisplayOnDinotrux)
            {
                o.SetActive(isDinotrux);
            }
        }
        // This subscription is removed in Hide.
        PlayerProfile.Instance.OnOreQuantityChanged += UpdateQuantityOre;
        UpdateQuantityOre();
        if (aTypeDisplay == CharacterTypeDisplay.DINOTRUX)
        {
            return Init();
        }
        else
        {
            // Reptools get a coroutine that waits one frame, so callers always have something to
            // yield.
            return StartCoroutine(InternalLoading());
        }
    }
    private IEnumerator InternalLoading()
    {
        yield return 0;
    }

    public override void Hide()
    {
        // IsInstantiated is checked before unsubscribing, so the profile is not accessed once its
        // singleton is gone.
        if(MonoSingleton<PlayerProfile>.IsInstantiated ==true)
        {
            MonoSingleton<PlayerProfile>.Instance.OnOreQuantityChanged -= UpdateQuantityOre;
        }
        base.Hide();
    }

    public void UpdateQuantityOre()
    {
        m_QuantityOreLabel.text = PlayerProfile.Instance.GetCurrentOreQuantity().ToString();
        var buttonFeed = m_EatButton.GetComponentsInChildren<UIButton>();
        // Feed buttons are enabled only when ore is above zero and nothing forces them off; either
        // zero ore or talk mode disables them.
        bool buttonIsActive = PlayerProfile.Instance.GetCurrentOreQuantity() > 0;
        buttonIsActive = buttonIsActive && !m_ForceDisabled;

        foreach (var t in buttonFeed)
            t.isEnabled = buttonIsActive;
        // Each refresh starts its own 0.5 second timer to hide the blocker.
        StartCoroutine(RemoveBlockerDelay());
    }

    private IEnumerator RemoveBlockerDelay()
    {
        yield return new WaitForSeconds(0.5f);
        if(m_Blocker)
            m_Blocker.SetActive(false);
    }

    public void OnBackButton()
    {
        OnBackClick();
    }

    public void OnRepairButton()
    {
        OnRepairClick();
    }

    public void OnWashButton()
    {
        OnWashClick();
    }

    public void OnPlayAreaButton()
    {
        OnPlayAreaClick();
    }

    public void OnFeedButton()
    {
        // Ore is checked again here, so a press with zero ore raises nothing.
        if(PlayerProfile.Instance.GetCurrentOreQuantity() >0)
        {
            OnFeedClick();
        }
    }

    public void OnTalkButton()
    {
        OnTalkClick();
    }

    public override void OnStatusPanelButton()
    {
        if (m_StatusClickEnabled)
        {
            OnStatusClick();
        }
    }

    public void SetTalkActive(bool aIsEnable)
    {
        foreach (var go in m_ListGoTalkMode)
            go.SetActive(aIsEnable);

        // Talk mode and the interaction buttons are opposite: entering talk mode disables the
        // buttons.
        EnableInteractionButton(!aIsEnable);
    }
    public void EnableInteractionButton(bool aEnable)
    {
        // m_ForceDisabled is set before UpdateQuantityOre runs below, so the feed buttons follow
        // it.
        m_ForceDisabled = !aEnable;
        m_StatusClickEnabled = aEnable;
        // The blocker is hidden immediately here rather than after the delay.
        m_Blocker.gameObject.SetActive(false); 
        foreach (var go in m_ListButtonInteraction)
        {
            var components = go.GetComponents<UIButton>();

            for (var i = 0; i < components.Length; i++)
            {
                components[i].isEnabled = aEnable;
            }
        }
        UpdateQuantityOre();
    }

    public void ShowRepairButton(bool aShow)
    {
        if (m_RepairBtn != null)
        {
            m_RepairBtn.SetActive(aShow);
        }
    }
}
