/*
 * Debug scene starter that hides and shows configured objects and, when m_CreateUI is set, loads
 * the configured UI screen and leaves it shown. Its layout helpers place IMGUI buttons in columns,
 * the same way as the other debug scenes.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class TouchUIDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    const int BETWEEN_X = 255;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;

    const int WIDTH = 250;
    const int HEIGHT = 50;

    int m_PositionX;
    int m_PositionY;

    public List<GameObject> m_ListGameObjectActivate;
    public List<GameObject> m_ListGameObjectDeactivate;

    public RData m_UIToLoad;

    public bool m_CreateUI = false;

    protected override void Awake()
    {
        foreach (GameObject go in m_ListGameObjectDeactivate)
        {
            go.SetActive(false);
        }
        base.Awake();
    }

    void OnDestroy()
    {
    }

    protected override void Init()
    {
        foreach (GameObject go in m_ListGameObjectActivate)
        {
            go.SetActive(true);
        }

        // The screen is only shown; its loader result is not kept, so nothing here hides it.
        if (m_CreateUI)
            StartCoroutine(ShowUIScreen());
    }

    IEnumerator ShowUIScreen()
    {
        Coroutine<UIScreen> loader = BelmeZa.ScreenManager.Instance.ShowAndGetScreen(m_UIToLoad);
        yield return loader.coroutine;
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Ten buttons fit a column: y runs from 100 to 595 in 55 px steps, then wraps to y 100 in a
    /// column 255 px to the right; passing x 800 only logs an error.
    /// </summary>
    void SetNextPosition()
    {
        m_PositionY += BETWEEN_Y;

        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    bool CreateGuiButton(string aText)
    {
        bool result = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return result;
    }

}
