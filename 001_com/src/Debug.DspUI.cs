/*
 * Debug scene driver that instantiates the DSP HUD flow prefab under this object and logs the flag
 * the flow reports when it closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DspUIDebug : SceneStarterBase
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

    bool m_IsReady;

    public BelmeZa.RData m_FlowToLoad;
    private DspHudFlow m_UiFlow;

    protected override void Awake()
    {
        // Listed objects are switched off before the base Awake runs.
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

        // m_FlowToLoad.target must be a GameObject prefab carrying a DspHudFlow component; both
        // casts and GetComponent rely on that.
        GameObject prefabShopFlow = (GameObject)m_FlowToLoad.target;

        GameObject shopFlowObj = (GameObject)Instantiate(prefabShopFlow);
        // Parenting keeps the flow instance under this debug starter in the hierarchy.
        shopFlowObj.transform.SetParent(transform);
        m_UiFlow = shopFlowObj.GetComponent<DspHudFlow>();
        m_UiFlow.OnCloseDspFlow += OnCloseDspFlow;

        // Lets OnGUI reset the button layout each pass.
        m_IsReady = true;
    }

    void OnCloseDspFlow(bool aIsLogged)
    {
        Debug.Log("PAL :: OnCloseDspFlow ::  aIsLogged=" + aIsLogged);
    }

    #region GUI

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();
        }
    }

    void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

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
        bool value = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return value;
    }

    #endregion
}
