/*
 * Debug scene driver that instantiates the garage-inside HUD flow, subscribes to its seven events
 * and answers each one directly. A character selection opens the matching menu, and most
 * interaction clicks lock the interaction buttons for m_WaitingSecondButton seconds. The talk
 * click flips the talk state instead. No IMGUI is drawn; all input arrives through the flow's
 * events.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using UnityEngine;

public class GarageInsideDebug : SceneStarterBase
{
    public List<GameObject> m_ListGameObjectActivate;
    public List<GameObject> m_ListGameObjectDeactivate;

    public BelmeZa.RData m_FlowToLoad;
    private GarageInsideHudFlow m_UiFlow;
    private bool m_TalkValue;

    public bool m_StartWithCharacterSelected;
    /// <summary>
    /// Seconds the interaction buttons stay disabled after a click; defaults to 1.
    /// </summary>
    public float m_WaitingSecondButton = 1;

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

        GameObject prefabHub = (GameObject)m_FlowToLoad.target;
        GameObject hubObj = (GameObject)Instantiate(prefabHub);
        hubObj.transform.SetParent(transform);
        m_UiFlow = hubObj.GetComponent<GarageInsideHudFlow>();
        // Handlers are attached before the flow's Init call, so they are in place for anything
        // Init raises.
        m_UiFlow.OnCharacterSelected += OnCharacterSelected;
        m_UiFlow.OnPlayAreaClick += OnPlayAreaClick;
        m_UiFlow.OnFeedClick += OnFeedClick;
        m_UiFlow.OnInteractionBack += OnInteractionBack;
        m_UiFlow.OnRepairClick += OnRepairClick;
        m_UiFlow.OnTalkClick += OnTalkClick;
        m_UiFlow.OnWashClick += OnWashClick;
        // m_StartWithCharacterSelected is handed to the flow unchanged.
        m_UiFlow.Init(m_StartWithCharacterSelected);
    }

    void OnCharacterSelected(TCharacter aCharacterSelected, TActor aActor, ContentCharacterState aState)
    {
        // typeItem is cast to ETypeItem. DINOTRUX opens the dinotrux menu, REPTOOL opens the
        // reptool menu, and any other type is ignored.
        switch ((ETypeItem)aCharacterSelected.typeItem)
        {
            case ETypeItem.DINOTRUX:
                m_UiFlow.OpenDinotruxMenu();
                break;
            case ETypeItem.REPTOOL:
                m_UiFlow.OpenReptoolMenu();
                break;
            default:
                break;
        }
    }
    
    void OnPlayAreaClick()
    {
        DisableInteractionButton();

        Debug.Log("PAL :: OnPlayAreaClick");
    }

    void OnFeedClick()
    {
        DisableInteractionButton();
        Debug.Log("PAL :: OnFeedClick");
    }

    void OnInteractionBack()
    {
        DisableInteractionButton();
        Debug.Log("PAL :: OnInteractionBack");
    }

    void OnRepairClick()
    {
        DisableInteractionButton();
        Debug.Log("PAL :: OnRepairClick");
    }

    void DisableInteractionButton()
    {
        // Each call starts its own timer, so two clicks within the wait give two re-enables; the
        // first to finish turns the buttons back on.
        m_UiFlow.EnableInteractionButton(false);
        StartCoroutine(WaitEnableButton());
    }

    IEnumerator WaitEnableButton()
    {
        yield return new WaitForSeconds(m_WaitingSecondButton);
        m_UiFlow.EnableInteractionButton(true);
    }

    void OnTalkClick()
    {
        Debug.Log("PAL :: OnTalkClick");

        // Talk toggles instead of locking the buttons: the first click sends true, the second
        // sends false.
        m_TalkValue = !m_TalkValue;
        m_UiFlow.SetTalkActive(m_TalkValue);
    }

    void OnWashClick()
    {
        DisableInteractionButton();
        Debug.Log("PAL :: OnWashClick");
    }

}
