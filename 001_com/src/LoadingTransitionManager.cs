using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.marketing;


/// <summary>
/// Singleton that drives the loading screen between scenes and reports its phase through State,
/// which steps from NO_LOADING through the LOADING_IN, LOADING and LOADING_OUT_* values back to
/// NO_LOADING.
/// </summary>
public class LoadingTransitionManager : MonoSingleton<LoadingTransitionManager>
{
    public EScreen m_LoadingScreenRef;

    LoadingUIScreen m_LoadingScreen = null;
    LoadingState m_State;


    /// <summary>
    /// Gets the state.
    /// </summary>
    public LoadingState State { get { return m_State; } }
    /// <summary>
    /// return true if the ui loading screen is instantiated
    /// </summary>
    public bool IsInLoading { get { return m_LoadingScreen != null; } }
    /// <summary>
    /// Gets the progression.
    /// </summary>
    /// <value>The progression.</value>
    public float Progression { get { return (m_LoadingScreen != null) ? m_LoadingScreen.Progression : 1.0f; } }

    protected override void Init()
    {
        m_State = LoadingState.NO_LOADING;
    }

    /// <summary>
    /// Changes the scene.
    /// </summary>
    /// <param name="aScene">The scene.</param>
    public void ChangeScene(RData aScene)
    {
        // The scene change is only requested after the loading screen has fully opened, so the
        // switch happens behind it.
        StartCoroutine(ChangeScreenInternal(aScene));
    }

    /// <summary>
    /// Shows the loading transition.
    /// </summary>
    /// <param name="aIsAnimated">if set to <c>true</c> [is animated].</param>
    public Coroutine ShowLoadingTransition(bool aIsAnimated)
    {
        return StartCoroutine(ShowLoadingTransitionInternal(aIsAnimated));
    }

    /// <summary>
    /// Hides the loading transition full.
    /// </summary>
    public Coroutine HideLoadingTransitionFull()
    {
        // Full hide runs the whole close in one step; Part1 and Part2 split it so work can happen
        // while the screen waits between fade-in and fade-out.
        return StartCoroutine(HideoadingTransitionFullInternal());
    }
    /// <summary>
    /// Hides the loading transition part1.
    /// </summary>
    public Coroutine HideLoadingTransitionPart1()
    {
        return StartCoroutine(HideoadingTransitionFadeInInternal());
    }

    /// <summary>
    /// Hides the loading transition part2.
    /// </summary>
    public Coroutine HideLoadingTransitionPart2()
    {
        return StartCoroutine(HideoadingTransitionFadeOutInternal());
    }

    /// <summary>
    /// Sets the loading progression.
    /// </summary>
    /// <param name="aProgress">The progress.</param>
    public void SetProgression(float aProgress)
    {
        if (m_LoadingScreen != null)
        {
            m_LoadingScreen.Progression = aProgress;
        }
    }

    /// <summary>
    /// Adds the loading progression.
    /// </summary>
    /// <param name="aProgress">The progress.</param>
    public void AddProgression(float aProgress)
    {
        if (m_LoadingScreen != null)
        {
            m_LoadingScreen.Progression += aProgress;
        }
    }

    IEnumerator ChangeScreenInternal(RData aScene)
    {
        // Waiting here keeps ChangeLevel from running before the loading screen covers the view.
        yield return ShowLoadingTransition(true);
        ScreenManager.Instance.ChangeLevel(aScene);
    }
    IEnumerator ShowLoadingTransitionInternal(bool aIsAnimated)
    {
        m_State = LoadingState.LOADING_IN;

        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[m_LoadingScreenRef].m_Screen);
        yield return screen.coroutine;
        // The screen is only stored once it exists, so IsInLoading stays false while it is still
        // being shown, even though State is already LOADING_IN.
        m_LoadingScreen = (LoadingUIScreen)screen.Value;

        yield return m_LoadingScreen.OpenLoading(aIsAnimated, true);
        m_State = LoadingState.LOADING;
    }
    IEnumerator HideoadingTransitionFullInternal()
    {
        m_State = LoadingState.LOADING_OUT_FADE_IN;
        if (m_LoadingScreen != null)
        {
            yield return m_LoadingScreen.CloseLoading();
            // Checked again after the yield because a Part2 hide running meanwhile may already
            // have hidden the screen and cleared it.
            if (m_LoadingScreen != null)
            {
                ScreenManager.Instance.HideScreen(m_LoadingScreen);
                m_LoadingScreen = null;
            }
        }
        m_State = LoadingState.NO_LOADING;
    }
    IEnumerator HideoadingTransitionFadeInInternal()
    {
        m_State = LoadingState.LOADING_OUT_FADE_IN;

        if (m_LoadingScreen != null)
        {
            yield return m_LoadingScreen.ClosePart1Loading();
        }

        // Leaves the screen up in the waiting state; only HideLoadingTransitionPart2 or the full
        // hide removes it.
        m_State = LoadingState.LOADING_OUT_WAITING;
    }

    IEnumerator HideoadingTransitionFadeOutInternal()
    {
        m_State = LoadingState.LOADING_OUT_FADE_OUT;

        if (m_LoadingScreen != null)
        {
            yield return m_LoadingScreen.ClosePart2Loading();
            ScreenManager.Instance.HideScreen(m_LoadingScreen);
            m_LoadingScreen = null;
        }
        m_State = LoadingState.NO_LOADING;
    }
}
