/*
 * Main outside garage panel built on the shared status display. It raises events for going back
 * inside, spawning a rock or a rival, opening decor selection and opening the status screen. Init
 * subscribes to ore collection and to rock count changes, and the rock button stays enabled only
 * while fewer rocks exist than the configured maximum. Each collected ore spawns a feedback clone.
 * The clone is tracked until its effect reports done or the screen is destroyed, and at that point
 * the handlers are removed.
 */
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GarageOutsideMainScreen : GarageOutsideStatusDisplayBase
{
    public RivalButtonAnimation m_RivalButton;
    public GameObject m_SpawnRockBtn;

    public event Action OnBackClick = () => { };
    public event Action OnSpawnRockClick = () => { };
    public event Action OnSpawnRivalClick = () => { };
    public event Action OnOpenSelectDecorClick = () => { };

    public GameObject m_OreFeedback;
    public List<GameObject> m_PlayingOreFeedback = new List<GameObject>();

    public event Action OnStatusClick = () => { };

    private bool m_StatusClickEnabled = true;

    public override Coroutine Init()
    {
        Ore.OnOreCollected += OnOreCollected;

        MonoSingleton<RockManager>.Instance.RockAdded += OnRockAdded;
        MonoSingleton<RockManager>.Instance.RockRemoved += OnRockRemoved;

        // Waits one frame before the first rock check. After that, the RockAdded and RockRemoved
        // handlers keep the button state current.
        StartCoroutine(RockButtonDelay());

        return base.Init();
    }

    private IEnumerator RockButtonDelay()
    {
        yield return 0;
        EnableRockButton();
    }

    protected override void OnDestroy()
    {
        MonoSingleton<RockManager>.Instance.RockAdded -= OnRockAdded;
        MonoSingleton<RockManager>.Instance.RockRemoved -= OnRockRemoved;

        Ore.OnOreCollected -= OnOreCollected;
        // Feedback that is still playing is destroyed here, after its OnFXDone handler is removed.
        foreach (GameObject lObject in m_PlayingOreFeedback)
        {
            lObject.GetComponent<OreCollectedFX>().OnFXDone -= OnOreFXDone;
            GameObject.DestroyObject(lObject);
        }
        m_PlayingOreFeedback.Clear();

        base.OnDestroy();
    }

    private bool CheckIsRockButtonEnabled()
    {
        // For example, with a maximum of 3, two rocks still allow a spawn and three rocks disable
        // it.
        return MonoSingleton<RockManager>.Instance.ExistingRocks.Count < TGlobalConfigHelper.GetMaxRockSpawn();
    }

    private void EnableRockButton()
    {
        bool isEnabled = CheckIsRockButtonEnabled();

        // Covers every UIButton under the spawn rock object, including nested ones.
        UIButton[] lBtn = m_SpawnRockBtn.GetComponentsInChildren<UIButton>();
        foreach (UIButton lButton in lBtn)
        {
            lButton.isEnabled = isEnabled;
        }
    }

    private void OnRockAdded(GameObject aRock)
    {
        EnableRockButton();
    }

    private void OnRockRemoved(GameObject aRock)
    {
        EnableRockButton();
    }

    //Events Button
    public void OnBackButton()
    {
        OnBackClick();
    }

    public void OnSpawnRockButton()
    {
        // Checked again on click, so no spawn request is raised once the limit is reached.
        if (CheckIsRockButtonEnabled())
        {
            OnSpawnRockClick();
        }
    }

    public void OnSpawnRivalButton()
    {
        OnSpawnRivalClick();
    }

    public void OnOpenSelectDecorButton()
    {
        OnOpenSelectDecorClick();
    }

    public override void OnStatusPanelButton()
    {
        // Clicks from the status display are passed on only while EnableStatusClick has not turned
        // them off.
        if (m_StatusClickEnabled)
        {
            OnStatusClick();
        }
    }

    public void EnableRivalButton(bool aIsEnabled)
    {
        if (aIsEnabled)
        {
            m_RivalButton.StartRivalButton();
        }
        else
        {
            m_RivalButton.StopRivalButton();
        }
    }

    public void EnableStatusClick(bool aIsEnabled)
    {
        m_StatusClickEnabled = aIsEnabled;
    }

    private void OnOreCollected(Vector3 aOrePosition)
    {
        ShowOreFeedback(aOrePosition);
    }

    public void ShowOreFeedback(Vector3 aOrePosition)
    {
        if (m_OreFeedback != null)
        {
            // Clones the template as a sibling, resets its scale after reparenting, activates it
            // and keeps it in m_PlayingOreFeedback until OnOreFXDone runs.
            GameObject go = (GameObject)GameObject.Instantiate(m_OreFeedback);
            go.transform.SetParent(m_OreFeedback.transform.parent);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            OreCollectedFX feedback = go.GetComponent<OreCollectedFX>();
            feedback.OnFXDone += OnOreFXDone;

            feedback.Play(aOrePosition);

            m_PlayingOreFeedback.Add(go);
        }
    }

    private void OnOreFXDone(GameObject aFeedback)
    {
        // Skips objects that are already destroyed. Otherwise the handler is removed, the entry is
        // dropped and the object is destroyed at once.
        if (aFeedback)
        {
            aFeedback.GetComponent<OreCollectedFX>().OnFXDone -= OnOreFXDone;
            m_PlayingOreFeedback.Remove(aFeedback);
            GameObject.DestroyImmediate(aFeedback);
        }
    }
}
