/*
 * Debug scene driver that shows the option menu through ScreenManager once Init runs, and logs
 * when the menu reports it closed.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class OptionMenuDebug : SceneStarterBase
{
    public List<GameObject> m_ListGameObjectActivate;
    public List<GameObject> m_ListGameObjectDeactivate;
    public RData m_FlowToLoad;
    OptionMenu m_UI;
    
    protected override void Awake()
    {
        foreach (GameObject obj in m_ListGameObjectDeactivate)
        {
            obj.SetActive(false);
        }

        base.Awake();
    }

    protected override void Init()
    {
        foreach (GameObject obj in m_ListGameObjectActivate)
        {
            obj.SetActive(true);
        }

        StartCoroutine(ShowOptionMenu());
    }

    IEnumerator ShowOptionMenu()
    {
        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(m_FlowToLoad);
        yield return screen.coroutine;
        // The shown screen must be an OptionMenu; otherwise screenTyped is null and the
        // subscription throws.
        OptionMenu screenTyped = screen.Value as OptionMenu;
        screenTyped.OnOptionClosed += OnOptionClosed;
    }

    void OnOptionClosed()
    {
        Debug.Log("PAL :: OnOptionClosed");
    }
}
