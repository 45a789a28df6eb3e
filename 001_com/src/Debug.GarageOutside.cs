/*
 * Debug scene driver that instantiates the garage-outside HUD flow and flips the flow's rival
 * button each time the flow raises OnSpawnRival. It also draws IMGUI buttons that give 5, 50 or
 * 500 XP to the player's current dino through CharacterLevelManager.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class GarageOutsideDebug : SceneStarterBase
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

    public BelmeZa.RData m_FlowToLoad;
    private GarageOutsideHudFlow m_UiFlow;
    /// <summary>
    /// Starts false, so the first OnSpawnRival enables the rival button and the next one disables
    /// it.
    /// </summary>
    private bool m_RivalActivated;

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

        // m_FlowToLoad.target must be a GameObject prefab with a GarageOutsideHudFlow component.
        GameObject prefabHub = (GameObject)m_FlowToLoad.target;
        GameObject hubObj = (GameObject)Instantiate(prefabHub);
        hubObj.transform.SetParent(transform);
        m_UiFlow = hubObj.GetComponent<GarageOutsideHudFlow>();
        m_UiFlow.OnSpawnRival += OnSpawnRival;
    }

    void OnSpawnRival()
    {
        m_RivalActivated = !m_RivalActivated;
        m_UiFlow.EnableRivalButton(m_RivalActivated);
    }

    #region GUI

    void OnGUI()
    {
        // The buttons appear only once Init has stored the flow; there is no separate ready flag
        // here.
        if (m_UiFlow != null)
        {
            ResetPosition();
            if (CreateGuiButton("Give 5 xp"))
            {
                AddXpCheat(5);
            }

            if (CreateGuiButton("Give 50 xp"))
            {
                AddXpCheat(50);
            }

            if (CreateGuiButton("Give 500 xp"))
            {
                AddXpCheat(500);
            }
        }
    }

    void AddXpCheat(int aXp)
    {
        // The current dino is read at click time, so XP goes to whichever dino is current at that
        // moment.
        string dino = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
        MonoSingleton<CharacterLevelManager>.Instance.AddXp(dino, aXp);
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    void SetNextPosition()
    {
        // Example: Y runs 100 to 595 in steps of 55; at 650 the layout wraps to X 265, Y 100.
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
        bool value = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return value;
    }

    #endregion
}
