/*
 * Loads each tutorial prefab in m_TutorialsRData under a container that survives level changes,
 * and marks each one done or not from the player profile. It then loads the tutorial UI screen and
 * adds debug cheats. Each frame, while m_EnabledDebug is true and no tutorial is current, Update
 * starts the first tutorial that is ready, not done, able to start and allowed by the loading
 * state. When that tutorial finishes, its callback records it in the profile and clears the
 * current slot. Steps look up scene buttons, screens and anchors that register themselves here by
 * id. The manager also owns the Revvit actor: it loads it on demand, parents it to an anchor and
 * plays voice-overs with a talking animation and a speech bubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using BelmeZa;
using Logger;
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager>
{
    public const float TIME_BETWEEN_VO_REPEAT = 9.0f;
    /// <summary>
    /// Gates automatic tutorial start in Update; when false, a running tutorial is stopped on the
    /// next frame. Also the initial value of the "Tutorial Enabled" cheat toggle.
    /// </summary>
    public bool m_EnabledDebug = false;
    public RData m_TutorialUIRdata;
    public List<RData> m_TutorialsRData;
    public RData m_RevvitSpawnerRData;

    /// <summary>
    /// Filled in Start in the order of m_TutorialsRData, and Update scans it in that order, so
    /// earlier entries win when several tutorials could start.
    /// </summary>
    private List<Tutorial> m_Tutorials = new List<Tutorial>();
    /// <summary>
    /// At most one tutorial runs; null lets Update pick the next one and lets the reset cheat
    /// proceed.
    /// </summary>
    private Tutorial m_CurrentTutorial;

    /// <summary>
    /// Registries filled by the Register methods; each object is held at most once.
    /// </summary>
    private List<TutorialButton> m_Button;
    private List<TutorialScreen> m_Screen;
    private List<TutorialAnchor> m_Anchor;
    private TutorialUI m_TutorialUI;
    private ActorBundleLoader m_RevvitLoader;
    private GameObject m_TutorialContainer;
    /// <summary>
    /// When null, Revvit is parented to the tutorial UI's own anchor; otherwise to this scene
    /// object.
    /// </summary>
    private GameObject m_RevvitAnchor;
    /// <summary>
    /// True for the whole of LoadRevvit, so RevvitSayInternal waits on a running load instead of
    /// starting a second one.
    /// </summary>
    private bool m_IsLoadingRevvit = false;
    public bool IsLoadingRevvit
    {
        get
        {
            return m_IsLoadingRevvit;
        }
    }

    public bool m_TutorialItemSelection = false;
	/// <summary>
	/// Set true by TutorialStep14 while it runs and reset to false in its StopStep.
	/// </summary>
	public bool m_HideStatusDisplay = false;

    /// <summary>
    /// Name of the last voice-over passed to RevvitSay; it is stopped before the next one starts
    /// and by StopCurrentVo.
    /// </summary>
    private string m_CurrentPlayingVo;
    public RData m_TitleScreenScene;

    /// <summary>
    /// Creates the three registries that the Register, Unregister and Get methods use.
    /// </summary>
    protected override void Init()
    {
        m_Button = new List<TutorialButton>();
        m_Screen = new List<TutorialScreen>();
        m_Anchor = new List<TutorialAnchor>();

    }

    public IEnumerator Start()
    {
        m_TutorialContainer = new GameObject();
        m_TutorialContainer.name = "TutorialContainer";
        // Keeps the loaded tutorials alive across the level changes that the reset and skip cheats
        // trigger.
        DontDestroyOnLoad(m_TutorialContainer);
        foreach (RData tutorialRData in m_TutorialsRData)
        {
            // Assets load one at a time; Dispose follows Instantiate, so each asset is released
            // only after its copy exists.
            yield return tutorialRData.Load();
            Tutorial tutorial = ((GameObject)Instantiate(tutorialRData.target)).GetComponent<Tutorial>();
            tutorial.gameObject.transform.SetParent(m_TutorialContainer.transform);
            m_Tutorials.Add(tutorial);
            tutorialRData.Dispose();
        }

        foreach (Tutorial tutorial in m_Tutorials)
        {
            // Restores done flags from the profile so Update skips tutorials already finished.
            tutorial.IsDone = PlayerProfile.Instance.IsTutorialDone(tutorial.m_TutorialId);
        }
        // The UI must be loaded before InitializedCheat, because the debug toggle reads
        // m_TutorialUI.m_ShowDebugInfo.
        yield return StartCoroutine(LoadTutorialUI());

        InitializedCheat();

    }

    private void InitializedCheat()
    {
        CheatModule cheatModule = CheatModule.Instance;

        // Cheats are added only when a CheatModule instance exists.
        if (cheatModule != null)
        {
            cheatModule.AddCheat(ECheatSection.Tutorial, CheatToggle.Create("Tutorial Enabled", OnToggleEnableTutorial, m_EnabledDebug));

            cheatModule.AddCheat(ECheatSection.Tutorial, CheatCallback.Create("Reset tutorial save (you need to restart the app)", OnTutorialReset));

            cheatModule.AddCheat(ECheatSection.Tutorial, CheatToggle.Create("Show tutorial Debug", OnToggleShowTutorialDebug, m_TutorialUI.m_ShowDebugInfo));

            cheatModule.AddCheat(ECheatSection.Tutorial, CheatCallback.Create("Skip All tutorials", OnSkipAllTutorial));
        }


    }

    private void OnToggleShowTutorialDebug(bool aIsEnable)
    {
        m_TutorialUI.m_ShowDebugInfo = aIsEnable;
    }

    private void OnSkipTutorialStep()
    {
        
    }

    private void OnSkipTutorial()
    {

    }

    /// <summary>
    /// Ignored while a tutorial is current, so a reset never runs under an active tutorial.
    /// </summary>
    private void OnTutorialReset()
    {
        if (m_CurrentTutorial != null)
            return;
        StartCoroutine(TutorialReset());
    }

    /// <summary>
    /// Clears saved flags and resets every tutorial in place, without the title-screen change that
    /// TutorialReset does first.
    /// </summary>
    public void ResetTutorial()
    {
        PlayerProfile.Instance.ResetTutorialDone();

        foreach (Tutorial tutorial in m_Tutorials)
        {
            tutorial.IsDone = false;
            tutorial.Reset();
        }

        m_CurrentTutorial = null;
    }

    private IEnumerator TutorialReset()
    {
        RData rdata = m_TitleScreenScene;

        // The flags are cleared only after the change to the title level has finished.
        yield return ScreenManager.Instance.ChangeLevel(rdata);
        PlayerProfile.Instance.ResetTutorialDone();

        foreach (Tutorial tutorial in m_Tutorials)
        {
            tutorial.IsDone = false;
            tutorial.Reset();
        }
        m_CurrentTutorial = null;
    }

    /// <summary>
    /// Turning it off sends the player to the title screen; with the flag false, Update stops the
    /// running tutorial next frame.
    /// </summary>
    private void OnToggleEnableTutorial(bool aIsEnabled)
    {
        if (!aIsEnabled)
        {
            RData rdata = m_TitleScreenScene;
            ScreenManager.Instance.ChangeLevel(rdata);
        }
        m_EnabledDebug = aIsEnabled;
    }

    /// <summary>
    /// Marks and saves every tutorial as done, so Update never starts one, then returns to the
    /// title screen.
    /// </summary>
    private void OnSkipAllTutorial()
    {
        foreach (Tutorial tutorial in m_Tutorials)
        {
            PlayerProfile.Instance.AddTutorialDone(tutorial.m_TutorialId);
            tutorial.IsDone = true;
            PlayerProfile.Instance.SaveAll();
        }
        RData rdata = m_TitleScreenScene;
        ScreenManager.Instance.ChangeLevel(rdata);
    }

    /// <summary>
    /// Example: with A done and B ready, not done, able to start, and state NO_LOADING, A is
    /// skipped and B starts. The break starts at most one tutorial per frame.
    /// </summary>
    public void Update()
    {
        if (m_EnabledDebug)
        {
            if (m_CurrentTutorial == null)
            {
                foreach (Tutorial tutorial in m_Tutorials)
                {
                    
                    if (tutorial.IsReady && !tutorial.IsDone && tutorial.CanStart() && IsValidLoadingState())
                    {
                        
                        m_CurrentTutorial = tutorial;
                        // Subscribed before StartTutorial, so a tutorial that finishes during its
                        // start still reaches OnTutorialDone.
                        m_CurrentTutorial.OnTutorialDone += OnTutorialDone;
                        m_CurrentTutorial.StartTutorial();
                        break;
                        
                    }
                    
                }
            }
            
        }
        else
        {
            if (m_CurrentTutorial != null)
            {
                m_CurrentTutorial.StopTutorial();
                m_CurrentTutorial = null;
            }
        }
    }

    /// <summary>
    /// Start is allowed with no loading or during the three LOADING_OUT phases; any other loading
    /// state blocks it.
    /// </summary>
    private bool IsValidLoadingState()
    {
        return LoadingTransitionManager.Instance.State == LoadingState.LOADING_OUT_FADE_IN ||
               LoadingTransitionManager.Instance.State == LoadingState.LOADING_OUT_FADE_OUT ||
               LoadingTransitionManager.Instance.State == LoadingState.LOADING_OUT_WAITING ||
               LoadingTransitionManager.Instance.State == LoadingState.NO_LOADING;
    }

    /// <summary>
    /// Unsubscribing stops a tutorial that is started again later from calling this handler twice.
    /// </summary>
    void OnTutorialDone(Tutorial aTutorial)
    {
        PlayerProfile.Instance.AddTutorialDone(aTutorial.m_TutorialId);
        aTutorial.OnTutorialDone -= OnTutorialDone;
        m_CurrentTutorial = null;
    }

    /////////////////////
    //////////BUTTON/////
    /////////////////////

    public void RegisterButton(TutorialButton aButton)
    {
        // A duplicate registration is logged and ignored.
        if (!m_Button.Contains(aButton))
        {
            m_Button.Add(aButton);
        }
        else
        {
            Log.Warn("Tutorial::Trying to register the same button two times : " + aButton);
        }
    }

    public void UnregisterButton(TutorialButton aButton)
    {
        m_Button.Remove(aButton);
    }

    /////////////////////
    //////////SCREEN/////
    /////////////////////

    public void RegisterScreen(TutorialScreen aScreen)
    {
        if (!m_Screen.Contains(aScreen))
        {
            m_Screen.Add(aScreen);
        }
        else
        {
            Log.Warn("Tutorial::Trying to register the same sreen two times : " + aScreen);
        }
    }

    public void UnregisterScreen(TutorialScreen aScreen)
    {
        m_Screen.Remove(aScreen);
    }

    /////////////////////
    //////////ANCHOR/////
    /////////////////////

    public void RegisterAnchor(TutorialAnchor aAnchor)
    {
        if (!m_Anchor.Contains(aAnchor))
        {
            m_Anchor.Add(aAnchor);
        }
        else
        {
            Log.Warn("Tutorial::Trying to register the same anchor two times : " + aAnchor);
        }
    }

    public void UnregisterAnchor(TutorialAnchor aAnchor)
    {
        m_Anchor.Remove(aAnchor);
    }

    /////////////////////
    //////////GETTERS////
    /////////////////////
    public TutorialButton GetButton(ETutorialButtonId aButtonId)
    {
        // Find returns the first registered match, or null when none is registered;
        // TutorialStep14.CanStart relies on that null to wait for its screen.
        return m_Button.Find(x => x.m_Id == aButtonId);
    }

    public TutorialScreen GetScreen(ETutorialScreenId aScreenId)
    {
        return m_Screen.Find(x => x.m_Id == aScreenId);
    }

    public TutorialAnchor GetAnchor(ETutorialAnchorId aAnchorId)
    {
        return m_Anchor.Find(x => x.m_Id == aAnchorId);
    }

    /////////////////////
    //////////UI/////////
    /////////////////////

    public string CurrentTutorialId
    {
        get
        {
            if (m_CurrentTutorial == null)
                return null;

            return m_CurrentTutorial.m_TutorialId;
        }
    }

    /// <summary>
    /// Null when no tutorial is current or the current one has no step.
    /// </summary>
    public string CurrentTutorialStepId
    {
        get
        {
            if (m_CurrentTutorial == null)
                return null;

            if (m_CurrentTutorial.CurrentStep == null)
                return null;

            return m_CurrentTutorial.CurrentStep.m_StepId;
        }
    }

    public void ShowMessageRight(string aMessage)
    {
        // Messages are dropped until LoadTutorialUI has assigned the UI.
        if (m_TutorialUI != null)
            m_TutorialUI.ShowMessageRight(aMessage);
    }

    public void ShowMessageLeft(string aMessage)
    {
        if (m_TutorialUI != null)
            m_TutorialUI.ShowMessageLeft(aMessage);
    }

    private IEnumerator LoadTutorialUI()
    {
        Coroutine<UIScreen> loader = ScreenManager.Instance.ShowAndGetScreen(m_TutorialUIRdata);

        yield return loader.coroutine;

        // The screen is cast to TutorialUI only after the loader coroutine has finished and holds
        // its value.
        m_TutorialUI = (TutorialUI)loader.Value;
    }

    public void HideMessage()
    {
        if (m_TutorialUI != null)
            m_TutorialUI.HideMessage();
    }

    ///////////////////
    //////////REVVIT///
    ///////////////////

    public IEnumerator LoadRevvit()
    {
        m_IsLoadingRevvit = true;
        // Waits for the UI, because AttachRevvitLoaderToAnchor may parent Revvit to
        // m_TutorialUI.RevvitAnchor.
        while (m_TutorialUI == null)
            yield return null;

        TActor revvitTutoralActorTemplate = TGlobalConfigHelper.GetRevvitTutorialActorTemplate();
        // Without a template nothing is spawned and m_RevvitLoader stays null, so
        // RevvitSayInternal stops without speaking.
        if (revvitTutoralActorTemplate != null)
        {

            yield return m_RevvitSpawnerRData.Load();
            m_RevvitLoader = ((GameObject)Instantiate(m_RevvitSpawnerRData.target)).GetComponent<ActorBundleLoader>();

            CamTrackableObject camTrack = m_RevvitLoader.GetComponentInChildren<CamTrackableObject>();
            if (camTrack != null)
                camTrack.enabled = false;

            // Parked at (1000, 1000, 1000) while the actor loads, then placed at the anchor's
            // origin once attached.
            m_RevvitLoader.transform.localPosition = new Vector3(1000f, 1000f, 1000f);

            m_RevvitSpawnerRData.Dispose();

            yield return m_RevvitLoader.LoadActor(ETypeItem.REPTOOL, 
                                                  revvitTutoralActorTemplate,
                                                  ELevelType.TUTORIAL);

            RevvitIKController revvitIKController = m_RevvitLoader.GetComponentInChildren<RevvitIKController>();
            // IK is turned off for the tutorial copy of Revvit.
            revvitIKController.enabled = false;

            AttachRevvitLoaderToAnchor();

            m_RevvitLoader.transform.localPosition = Vector3.zero;
        }

        m_IsLoadingRevvit = false;
    }

    private void AttachRevvitLoaderToAnchor()
    {
        if (m_RevvitAnchor == null)
        {
            // Layer 5 is Unity's built-in UI layer; MoveToLayer applies it to the whole hierarchy
            // so every part renders on that layer.
            MoveToLayer(m_RevvitLoader.gameObject.transform, 5);
            m_RevvitLoader.gameObject.transform.SetParent(m_TutorialUI.RevvitAnchor.transform);
        }
        else
        {
           m_RevvitLoader.gameObject.transform.SetParent(m_RevvitAnchor.transform);
        }

        // Resetting the local transform after parenting puts Revvit exactly on the anchor at unit
        // scale, whatever parent it came from.
        m_RevvitLoader.gameObject.transform.localScale = Vector3.one;
        m_RevvitLoader.gameObject.transform.localRotation = Quaternion.identity;
        m_RevvitLoader.gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Depth-first: sets the root's layer, then recurses into each child.
    /// </summary>
    private void MoveToLayer(Transform aRoot, int aLayer)
    {
        aRoot.gameObject.layer = aLayer;

        foreach (Transform childIt in aRoot)
        {
            MoveToLayer(childIt, aLayer);
        }
    }

    /// <summary>
    /// With no Revvit yet, only the anchor is stored and the next load uses it. Otherwise Revvit is
    /// destroyed and reloaded onto the new anchor. StopAllCoroutines first ends every coroutine
    /// this manager started, including a running load, bubble loops and speech coroutines.
    /// </summary>
    public void SetRevvitAnchor(GameObject aAnchor)
    {

        m_RevvitAnchor = aAnchor;
        if (m_RevvitLoader != null)
        {
            StopAllCoroutines();
            Destroy(m_RevvitLoader.gameObject);
            m_RevvitLoader = null;
            StartCoroutine(LoadRevvit());
        }
    }

    public void StopCurrentVo()
    {
        if (!string.IsNullOrEmpty(m_CurrentPlayingVo))
        {
            AudioManager.Instance.StopSound(m_CurrentPlayingVo);
        }
    }

    /// <summary>
    /// Callers can yield on the returned coroutine to wait until the line ends; TutorialStep14 and
    /// TutorialStep15 do.
    /// </summary>
    public Coroutine RevvitSay(string aVoName)
    {
        if (!string.IsNullOrEmpty(m_CurrentPlayingVo))
        {
            AudioManager.Instance.StopSound(m_CurrentPlayingVo);
        }
        m_CurrentPlayingVo = aVoName;
        return StartCoroutine(RevvitSayInternal(aVoName));
    }

    public IEnumerator RevvitSayInternal(string aVoName)
    {
        // Loads only when there is no Revvit and no load is running; otherwise the loop below
        // waits for the running load.
        if (m_RevvitLoader == null && !m_IsLoadingRevvit)
            yield return StartCoroutine(LoadRevvit());

        while (m_IsLoadingRevvit)
            yield return null;

        // If the load produced no actor, the line is not played.
        if (m_RevvitLoader == null)
            yield break;
        
        m_TutorialUI.m_Bubble.gameObject.SetActive(true);
        // RepositionBubble loops without end; only StopAllCoroutines in SetRevvitAnchor or
        // RemoveRevvit ends it.
        StartCoroutine(RepositionBubble());

        Animator animator = m_RevvitLoader.GetComponentInChildren<Animator>();
        // The "IsTalking" animator flag stays on for exactly the duration of PlayVO.
        animator.SetBool("IsTalking", true);
        
        yield return MonoSingleton<VoiceOverPlayer>.Instance.PlayVO(aVoName);

        animator.SetBool("IsTalking", false);
        m_TutorialUI.m_Bubble.gameObject.SetActive(false);

    }

    /// <summary>
    /// With a scene anchor, the anchor's position (or its TutorialAnchor bubble anchor) is
    /// projected through the main camera to viewport and back out through the UI camera. For
    /// example, viewport (0.5, 0.5) places the bubble at the UI camera's centre, with z flattened
    /// to 0 and the sprite at 0.5 scale. Without one, the bubble follows the UI's own bubble anchor
    /// at 0.75 scale.
    /// </summary>
    private IEnumerator RepositionBubble()
    {
        while (true)
        {
            if (m_RevvitAnchor != null)
            {
                Vector3 pos;

                // Requires the scene anchor to carry a TutorialAnchor component.
                if (m_RevvitAnchor.GetComponent<TutorialAnchor>().m_BubbleAnchor != null)
                {
                    pos = m_TutorialUI.m_UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(m_RevvitAnchor.GetComponent<TutorialAnchor>().m_BubbleAnchor.transform.position));

                }
                else
                {
                    pos = m_TutorialUI.m_UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(m_RevvitAnchor.transform.position));

                }
                pos.z = 0;
                m_TutorialUI.m_Bubble.transform.position = pos;

                m_TutorialUI.m_BubbleSprite.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
            else
            {
                Vector3 pos = m_TutorialUI.m_BubbleAnchor.transform.position;
                pos.z = 0;
                m_TutorialUI.m_Bubble.transform.position = pos;

                m_TutorialUI.m_BubbleSprite.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }
            yield return null;
        }
    }

    public void RemoveRevvit()
    {

        if (m_RevvitLoader != null)
        {
            m_TutorialUI.m_Bubble.gameObject.SetActive(false);
            StopAllCoroutines();
            // Clears the loading flag, since the load coroutine it stopped would otherwise leave
            // it true and block later RevvitSay calls.
            m_IsLoadingRevvit = false;
            Destroy(m_RevvitLoader.gameObject);
        }
    }

    public void HideRevvit()
    {
        if (m_RevvitLoader != null)
            m_RevvitLoader.gameObject.SetActive(false);
    }

    public void ShowRevvit()
    {
        if (m_RevvitLoader != null)
            m_RevvitLoader.gameObject.SetActive(true);
    }

    public void ShowBlocker(bool aShow)
    {
        if (aShow)
        {
            m_TutorialUI.ShowBlocker();
        }
        else
        {
            m_TutorialUI.HideBlocker();
        }
    }

    public void ShowGlow(GameObject aAnchor)
    {
        m_TutorialUI.ShowGlow(aAnchor);
    }

    public void HideGlow()
    {
        m_TutorialUI.HideGlow();
    }

    public bool IsTutorialActive()
    {
        // True only when a tutorial is current and reports itself started.
        if (m_CurrentTutorial != null)
            return m_CurrentTutorial.IsStarted;

        return false;
    }
}
