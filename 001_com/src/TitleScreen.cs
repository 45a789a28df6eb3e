/*
 * Starts the title music, asks ScreenManager for the main menu screen, waits until it is shown,
 * subscribes to its play button, and then hides the loading transition. Pressing play asks
 * LoadingTransitionManager to switch to m_PlayScene. On destroy, the handler is unsubscribed and
 * the menu is hidden.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    protected MainMenu              m_MainMenu;

    public RData                    m_PlayScene;

    protected virtual void Start()
    {
        Debug.Log("Title Screen Start");
        MonoSingleton<AudioManager>.Instance.StopMusic(1.0f);
        MonoSingleton<AudioManager>.Instance.PlayMusic(EMusic.Music_MainMenu_Intro.ToString(), 1.0f, 0f, 0f);
        StartCoroutine(ShowMainMenu());
    }

    private IEnumerator ShowMainMenu()
    {
        Coroutine<UIScreen> coroutine = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.MainMenu].m_Screen);
        // Yielding the wrapper waits until the screen exists, and only then is Value read.
        yield return coroutine;

        // The cast throws InvalidCastException if the MainMenu entry maps to a screen of another
        // type.
        m_MainMenu = (MainMenu)coroutine.Value;
        m_MainMenu.OnPlayButtonClick += OnPlayButtonClick;


        // The loading transition is hidden only once the menu is up and wired.
        MonoSingleton<LoadingTransitionManager>.Instance.HideLoadingTransitionFull();
    }

    protected virtual void OnPlayButtonClick()
    {
        ChangeLevel();
    }

    protected void ChangeLevel()
    {
        MonoSingleton<LoadingTransitionManager>.Instance.ChangeScene(m_PlayScene);
    }

    protected void OnDestroy()
    {
        RemoveMainMenu();
    }
    protected void RemoveMainMenu()
    {
        // m_MainMenu stays null until ShowMainMenu has finished, so destroying the object earlier
        // skips unsubscribing and hiding.
        if (m_MainMenu != null)
        {
            m_MainMenu.OnPlayButtonClick -= OnPlayButtonClick;
            ScreenManager.Instance.HideScreen(m_MainMenu);
        }
    }
}
