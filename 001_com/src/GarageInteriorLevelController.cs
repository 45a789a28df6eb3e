/*
 * Runs the garage interior scene. Start loads the HUD flow, camera positions, ore giver, washing
 * controller and emote screen, then the HUD's character selection loads a dino or a reptool into
 * one of two actor loaders. Once a character is loaded, the camera eases to that character's spot
 * and a hello animation plays. Only after that are the actor's interactions and the HUD
 * interaction button turned on. The feed, repair, wash and talk buttons each attach one-shot
 * handlers to actor or controller events, and the matching done event turns the button back on.
 * Update drives the camera tween and an idle countdown that makes a part of the active character
 * glow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Scene-wide singleton. The HUD flow, the two actor loaders and the camera tween fields are shared
/// by every handler below, so most handlers first check m_InteractingWith or the loaders' state
/// before acting.
/// </summary>
public class GarageInteriorLevelController : MonoSingleton<GarageInteriorLevelController> {
    public RData m_GaragePlayAreaLevel;
    /// <summary>
    /// Asset references. Each one is loaded once, its target is instantiated, and then it is
    /// disposed.
    /// </summary>
    public RData m_HudFlow;
    public RData m_WashingBabyTortools;

    public RData m_CameraPositionRef;
    public RData m_OreGiverRef;

    /// <summary>
    /// Dino and reptool slots. Both can hold an actor at the same time when the loaded dino names a
    /// repair reptool.
    /// </summary>
    public ActorLogic m_DinoLoader;
    public ActorLogic m_ReptoolLoader;

    public Camera m_MainCamera;
    public UICamera m_MainCameraUICam;

    /// <summary>
    /// Euler angles in degrees. They are applied on top of the per-character reference rotation
    /// when the camera moves to a character.
    /// </summary>
    public Vector3 m_CameraRefRotationOffset = new Vector3(0.0f, 0.0f, 0.0f);

    private GarageInsideHudFlow m_UiFlow = null;

    /// <summary>
    /// Name of the character the HUD buttons act on. Handlers compare it with each loader's
    /// CharacterName, and Back resets it to empty.
    /// </summary>
    private string m_InteractingWith = string.Empty;

    /// <summary>
    /// The tween in UpdateCamera runs while this is zero or more. Starting at -1 keeps the camera
    /// still until a move is requested.
    /// </summary>
    public float m_CamTransitionTimer = -1.0f;
    public float m_CamTransitionDuration = 1.5f;
    private Vector3 m_StartCamPos;
    private Quaternion m_StartCamOri;
    private Vector3 m_WantedCamPos;
    private Quaternion m_WantedCamOri;
    /// <summary>
    /// Resting camera pose, captured in Start once loading is done. MoveCamToDefault returns to it.
    /// </summary>
    private Vector3 m_DefaultCamPos;
    private Quaternion m_DefaultCamOri;

    private WashingBabyTortoolsController m_WashBabyTortoolsController = null;

    private GarageInteriorCameraPosition m_CameraPosition = null;
    private GarageInteriorOreGiver m_OreGiver = null;

    public UIScreen m_EmoteScreen = null;

    /// <summary>
    /// Both events start with an empty handler, so raising them with no outside subscriber does not
    /// throw.
    /// </summary>
    public event Action OnFeedStart = () => { };
    public event Action OnFeedEnd = () => { };

    public GarageInsideHudFlow HudFlow {
        get { return m_UiFlow; }
    }

    private List<AbstractCheat> m_ListCheat;

    /// <summary>
    /// Several loads are started in parallel, but only the washing controller load is awaited. The
    /// HUD flow, camera positions, ore giver and emote screen may still be loading after this
    /// returns. That is why the load coroutines poll m_CameraPosition until it is non-null.
    /// </summary>
    IEnumerator Start()
    {
        // Hide transition loader
        yield return MonoSingleton<LoadingTransitionManager>.Instance.HideLoadingTransitionPart1();

        AddCheat();

        // Config value for the idle glow delay. The numeric cheat can replace it later.
        m_TimeBeforeGlowConfigValue = TGlobalConfigHelper.GetTimeBeforeGlow();

        // The flag from the scene change is passed on to the HUD flow's Init.
        StartCoroutine(CreateHudFlow(ChangeSceneInfo.IsChangeFromPlayArea));

        StartCoroutine(LoadEmoteScreen());

        StartCoroutine(LoadCameraPosition());

        StartCoroutine(LoadOreGiver());

        yield return StartCoroutine(LoadWashingBabyTortools());

        // Saved after the awaited load, before any character move. MoveCamToDefault eases back to
        // this pose.
        m_DefaultCamOri = m_MainCamera.transform.rotation;
        m_DefaultCamPos = m_MainCamera.transform.position;
        // The UI camera stays off in the default view. MoveCamToCharacterInteraction turns it on.
        m_MainCameraUICam.enabled = false;

        MonoSingleton<AudioManager>.Instance.StopMusic();
        MonoSingleton<AudioManager>.Instance.PlayMusic(EMusic.Music_General_Garage.ToString());

        AnalyticsUtils.ReportTotalOre(MonoSingleton<PlayerProfile>.Instance.GetCurrentOreQuantity());

        // Hide transition loader
        yield return MonoSingleton<LoadingTransitionManager>.Instance.HideLoadingTransitionPart2();

    }

    /// <summary>
    /// Loads the prefab, keeps its GarageInteriorCameraPosition and releases the reference. The
    /// character load coroutines wait on this field becoming non-null.
    /// </summary>
    IEnumerator LoadCameraPosition() {
        yield return m_CameraPositionRef.Load();
        GameObject go = (GameObject)Instantiate(m_CameraPositionRef.target);
        m_CameraPosition = go.GetComponent<GarageInteriorCameraPosition>();
        m_CameraPositionRef.Dispose();
    }

    /// <summary>
    /// Same pattern for the ore spawner used by feeding and by Back.
    /// </summary>
    IEnumerator LoadOreGiver()
    {
        yield return m_OreGiverRef.Load();
        GameObject go = (GameObject)Instantiate(m_OreGiverRef.target);
        m_OreGiver = go.GetComponent<GarageInteriorOreGiver>();
        m_OreGiverRef.Dispose();
    }

    /// <summary>
    /// The target is read before Dispose and then instantiated under this controller. HUD handlers
    /// are attached before Init is called, so this controller is already listening when the flow
    /// starts.
    /// </summary>
    private IEnumerator CreateHudFlow(bool aStartWithCharacterSelected) {
        yield return m_HudFlow.Load();

        GameObject loadTarget = (GameObject)m_HudFlow.target;
        m_HudFlow.Dispose();

        GameObject newGO = (GameObject)Instantiate(loadTarget);
        newGO.transform.SetParent(transform);
        m_UiFlow = newGO.GetComponent<GarageInsideHudFlow>();

        RegisterHudEvents();

        m_UiFlow.Init(aStartWithCharacterSelected);
    }

    private IEnumerator LoadWashingBabyTortools() {
        yield return m_WashingBabyTortools.Load();

        // Placed at the world origin with no rotation.
        GameObject newGO = (GameObject)Instantiate(m_WashingBabyTortools.target, Vector3.zero, Quaternion.identity);
        m_WashingBabyTortools.Dispose();
        m_WashBabyTortoolsController = newGO.GetComponent<WashingBabyTortoolsController>();
    }

    /// <summary>
    /// True when the reptool was loaded as a dino's repair helper. In that mode its hello animation
    /// and idle glow are skipped.
    /// </summary>
    private bool m_IsReptoolRepair = false;

    /// <summary>
    /// Sets m_Loading at once, so OnCharacterSelected ignores further picks until it is cleared. An
    /// empty name clears it again straight away. Otherwise any loaded reptool is unhooked from the
    /// rotation handlers and unloaded, so the handlers are not attached twice. The new one is
    /// loaded with its saved skin.
    /// </summary>
    private IEnumerator LoadRetool(string aReptoolName) {

        m_Loading = true;
        if (aReptoolName != string.Empty) {
            m_IsReptoolRepair = false;
            if (m_ReptoolLoader.IsLoading) {
                m_ReptoolLoader.Rotator.OnRotationStart -= OnRotationStart;
                m_ReptoolLoader.Rotator.OnRotationEnd -= OnRotationEnd;
                m_ReptoolLoader.UnloadActor();
            }

            string currentSkin = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(aReptoolName);

            yield return m_ReptoolLoader.Init(aReptoolName, currentSkin, ELevelType.GARAGE_INTERIOR);
            m_ReptoolLoader.DisableInteractions();
            m_ReptoolLoader.InteractStarter.enabled = true;
            m_ReptoolLoader.Rotator.OnRotationStart += OnRotationStart;
            m_ReptoolLoader.Rotator.OnRotationEnd += OnRotationEnd;

            // Camera positions load in parallel from Start, so wait before anything that moves the
            // camera.
            while (m_CameraPosition == null) {
                yield return 0;
            }

            // If the selection voice line is playing, wait for it to end. The extra 0.4 s pause
            // happens only if it was actually playing when checked.
            if (
                !string.IsNullOrEmpty(m_ReptoolLoader.TemplateCharacter.onCharacterSelectionVOName) &&
                AudioController.IsValidAudioID(m_ReptoolLoader.TemplateCharacter.onCharacterSelectionVOName)
                ) {
                bool audioPlayed = false;
                while (AudioController.IsPlaying(m_ReptoolLoader.TemplateCharacter.onCharacterSelectionVOName)) {
                    audioPlayed = true;
                    yield return 0;
                }

                if (audioPlayed) {
                    yield return new WaitForSeconds(0.4f);
                }
            }

            // Camera move and menu happen only if the HUD allows clicking a character.
            StartInteractionsReptool();
            // Wait for the HUD to finish showing, then keep the button off.
            // WaitReptoolHelloCompleted turns it on after the hello animation.
            while (m_UiFlow.m_IsShowing) {
                yield return null;
            }
            m_UiFlow.EnableInteractionButton(false);
        }

        m_Loading = false;
    }

    /// <summary>
    /// Called from LoadDino, which already holds m_Loading. An empty name only hides the repair
    /// button. Otherwise the reptool is loaded in repair mode, and the repair button is shown only
    /// outside the tutorial.
    /// </summary>
    private IEnumerator LoadRepairReptool(string aReptoolName) {

        if (string.IsNullOrEmpty(aReptoolName)) {
            m_UiFlow.ShowRepairButton(false);
        }
        else {
            m_IsReptoolRepair = true;
            if (m_ReptoolLoader.IsLoading) {
                m_ReptoolLoader.Rotator.OnRotationStart -= OnRotationStart;
                m_ReptoolLoader.Rotator.OnRotationEnd -= OnRotationEnd;
                m_ReptoolLoader.UnloadActor();
            }

            if (!MonoSingleton<TutorialManager>.Instance.IsTutorialActive()) {
                m_UiFlow.ShowRepairButton(true);
            }
            
            string currentSkin = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(aReptoolName);

            yield return m_ReptoolLoader.Init(aReptoolName, currentSkin, ELevelType.GARAGE_INTERIOR);
            m_ReptoolLoader.DisableInteractions();
            m_ReptoolLoader.InteractStarter.enabled = true;
            // The repair behaviour gets the camera, the dino's template and the dino's
            // RepairInteract. RepairDino later plays its animation and listens for that
            // interaction's done event.
            ReptoolRepairBehavior rrBeh = m_ReptoolLoader.GetComponentInChildren<ReptoolRepairBehavior>();
            if(rrBeh != null) {
                rrBeh.Init(m_MainCamera,m_DinoLoader.TemplateCharacter, m_DinoLoader.RepairInteract);
            }
        }
    }

    /// <summary>
    /// Blocks new selections, disables the HUD main menu button and unloads any previous dino.
    /// Rotation handlers are detached first, but only if a Rotator exists. Then the dino loads with
    /// its saved skin.
    /// </summary>
    private IEnumerator LoadDino(string aDinoName) {

        m_Loading = true;
        if (m_UiFlow != null) {
            m_UiFlow.DisableMainMenuButton();
        }
        if (m_DinoLoader.IsLoading) {
            if (m_DinoLoader.Rotator != null) {
                m_DinoLoader.Rotator.OnRotationStart -= OnRotationStart;
                m_DinoLoader.Rotator.OnRotationEnd -= OnRotationEnd;
            }
            m_DinoLoader.UnloadActor();
        }

        string currentSkin = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(aDinoName);

        yield return m_DinoLoader.Init(aDinoName, currentSkin, ELevelType.GARAGE_INTERIOR);

        // If the dino's template has no repair reptool id, the repair button is hidden and the
        // reptool slot is left as it is. Otherwise the id is resolved to an item name and the
        // repair reptool load is awaited before the dino's own setup continues.
        if(string.IsNullOrEmpty(m_DinoLoader.TemplateCharacter.repairReptool)) {
            m_UiFlow.ShowRepairButton(false);
        } else {
            com.garrarel.dinotrux.common.TCommonItem commonItem = TCommonItemHelper.GetItemById(m_DinoLoader.TemplateCharacter.repairReptool);

            yield return StartCoroutine(LoadRepairReptool(commonItem.Name));
        }

        // Interactions stay off for now, and only the starter component is enabled.
        // WaitDinoHelloCompleted swaps these after the hello animation.
        m_DinoLoader.DisableInteractions();
        m_DinoLoader.InteractStarter.enabled = true;
        m_DinoLoader.Rotator.OnRotationStart += OnRotationStart;
        m_DinoLoader.Rotator.OnRotationEnd += OnRotationEnd;

        while (m_CameraPosition == null) {
            yield return 0;
        }

        // Same voice-line wait as in LoadRetool. The 0.4 s pause applies only if the line was
        // still playing.
        if (
            !string.IsNullOrEmpty(m_DinoLoader.TemplateCharacter.onCharacterSelectionVOName) &&
            AudioController.IsValidAudioID(m_DinoLoader.TemplateCharacter.onCharacterSelectionVOName)
            ) {
            bool audioPlayed = false;
            while (AudioController.IsPlaying(m_DinoLoader.TemplateCharacter.onCharacterSelectionVOName)) {
                audioPlayed = true;
                yield return 0;
            }

            if (audioPlayed) {
                yield return new WaitForSeconds(0.4f);
            }
        }

        StartInteractionsDino();
        // Wait for the HUD to finish showing, then disable the button until the hello animation
        // completes.
        while (m_UiFlow.m_IsShowing) {
            yield return null;
        }
        m_UiFlow.EnableInteractionButton(false);

        m_Loading = false;
    }

    /// <summary>
    /// The emote screen is hidden only while ScreenManager still exists. During teardown the
    /// manager may already be gone.
    /// </summary>
    protected override void OnDestroy() {
        if (m_EmoteScreen != null && ScreenManager.IsInstantiated) {
            ScreenManager.Instance.HideScreen(m_EmoteScreen);
        }

        UnregisterHudEvents();
        RemoveCheat();
        base.OnDestroy();
    }
    #region Frame

    void Update() {
        UpdateCamera();
        UpdateRandomPartGlow();
    }

    /// <summary>
    /// Runs only while the glow timer is armed and an actor is set. Any layer-0 state other than
    /// Idle resets the countdown and turns off the glow. Example: with a 20 s delay, a character
    /// left in Idle for 20 s starts a random part glow, while a gesture partway through restarts
    /// the wait at 20 s.
    /// </summary>
    private void UpdateRandomPartGlow()
    {
        if (m_RandomGlowTimerActive && m_ActorLogicGlowRef != null)
        {
            m_TimeBeforeGlowRemaining -= Time.deltaTime;

            SelectionPartGlow selectionPartGlow = m_ActorLogicGlowRef.SelectionPartGlow;
            Animator animator = m_ActorLogicGlowRef.m_ActorBundleLoader.CurrentAnimator;

            if (animator != null)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    m_TimeBeforeGlowRemaining = m_TimeBeforeGlowConfigValue;
                    if (selectionPartGlow != null)
                    {
                        selectionPartGlow.m_GlowingActive = false;
                    }
                }
            }

            // The glow starts only when the countdown has run out, the actor is loaded and no glow
            // is already active.
            if (m_TimeBeforeGlowRemaining <= 0 && m_ActorLogicGlowRef.IsActorLoaded &&
                selectionPartGlow != null && !selectionPartGlow.m_GlowingActive )
            {
                selectionPartGlow.StartGlow(ESelectionPartConfigType.RANDOM_PART_GLOW);
            }
        }
    }

    #endregion


    #region hud event listener

    /// <summary>
    /// Each subscription here has a matching removal in UnregisterHudEvents, so adding a HUD event
    /// means changing both.
    /// </summary>
    void RegisterHudEvents() {
        m_UiFlow.OnCharacterSelected += OnCharacterSelected;

        m_UiFlow.OnInteractionBack += OnInteractionBack;
        m_UiFlow.OnFeedClick += OnFeed;
        m_UiFlow.OnRepairClick += OnRepair;
        m_UiFlow.OnWashClick += OnWash;
        m_UiFlow.OnTalkClick += OnTalk;
        m_UiFlow.OnPlayAreaClick += OnPlay;
    }

    void UnregisterHudEvents() {
        m_UiFlow.OnCharacterSelected -= OnCharacterSelected;

        m_UiFlow.OnInteractionBack -= OnInteractionBack;
        m_UiFlow.OnFeedClick -= OnFeed;
        m_UiFlow.OnRepairClick -= OnRepair;
        m_UiFlow.OnWashClick -= OnWash;
        m_UiFlow.OnTalkClick -= OnTalk;
        m_UiFlow.OnPlayAreaClick -= OnPlay;
    }

    /// <summary>
    /// Set by OnRotationEndOnPlay. MoveForward polls it while the dino turns to face forward.
    /// </summary>
    bool m_MoveCharacterForward = false;

    /// <summary>
    /// Stops the glow timer and its listeners, so nothing reacts while the dino drives off.
    /// </summary>
    void OnPlay() {
        // deactives the random timer for interaction starting
        m_RandomGlowTimerActive = false;
        RemoveDinoInteractionStartEventListener();
        StartCoroutine(MoveForward());
    }

    /// <summary>
    /// If the dino is not at angle 0, it is forced there and the coroutine waits for the one-shot
    /// rotation-end handler. Then the HUD is told to switch to the play area and the move animation
    /// starts.
    /// </summary>
    IEnumerator MoveForward() {
        if (m_DinoLoader.Rotator.CurrentAngle != 0) {
            m_MoveCharacterForward = false;
            m_DinoLoader.Rotator.OnRotationEnd += OnRotationEndOnPlay;
            m_DinoLoader.Rotator.ForceRotationToAngle(0);

            while (!m_MoveCharacterForward) {
                yield return null;
            }
        }

        m_UiFlow.ChangeLevelToPlayArea();
        m_DinoLoader.m_ActorBundleLoader.CurrentAnimator.SetBool("MoveBool", true);

        // Moves the dino forward every frame with no exit. Only Unity stopping the coroutine ends
        // it, for example when this component is destroyed or its object is deactivated.
        while (true) {
            float speed = m_DinoLoader.TemplateCharacter.moveSpeed;

            // While the animator is blending into the move state, speed is scaled by how far the
            // blend has gone. Example: moveSpeed 4 at 25% through the blend gives 1 unit/s.
            // Outside a blend, normalizedTime is 0 and the full speed is used.
            float transitionTime = m_DinoLoader.m_ActorBundleLoader.CurrentAnimator.GetAnimatorTransitionInfo(0).normalizedTime;
            if (transitionTime != 0) {
                speed *= transitionTime;
            }

            m_DinoLoader.transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
            yield return null;
        }
    }

    /// <summary>
    /// Removes itself so later rotations do not set the flag again.
    /// </summary>
    void OnRotationEndOnPlay() {
        m_DinoLoader.Rotator.OnRotationEnd -= OnRotationEndOnPlay;
        m_MoveCharacterForward = true;
    }

    /// <summary>
    /// Ignored while a load is running. A coroutine runs synchronously up to its first yield, so
    /// m_Loading is already true when StartCoroutine returns. Item types other than dino and
    /// reptool save the selection but load nothing.
    /// </summary>
    void OnCharacterSelected(TCharacter aCharacter, TActor aActor, ContentCharacterState aState) {
        if (!m_Loading) {
            m_UiFlow.SaveCharacterSelection(aCharacter, aActor);
            switch ((ETypeItem)aCharacter.typeItem) {
                case ETypeItem.DINOTRUX:
                    StartCoroutine(LoadDino(aCharacter.Name));
                    break;
                case ETypeItem.REPTOOL:
                    StartCoroutine(LoadRetool(aCharacter.Name));
                    break;
            }
        }
    }

    /// <summary>
    /// Stops the wash sound in case a wash is running, detaches the rotation handlers from both
    /// actors, and disarms the glow. It then unloads both actors, clears the target name, deletes
    /// any spawned ore and eases the camera back to the resting pose.
    /// </summary>
    void OnInteractionBack() {
        MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.PLACEHOLDER_WATER.ToString());

        if (m_DinoLoader.Rotator != null) {
            m_DinoLoader.Rotator.OnRotationStart -= OnRotationStart;
            m_DinoLoader.Rotator.OnRotationEnd -= OnRotationEnd;
        }

        if (m_ReptoolLoader.Rotator != null) {
            m_ReptoolLoader.Rotator.OnRotationStart -= OnRotationStart;
            m_ReptoolLoader.Rotator.OnRotationEnd -= OnRotationEnd;
        }

        m_RandomGlowTimerActive = false;
        RemoveDinoInteractionStartEventListener();

        m_DinoLoader.UnloadActor();
        m_ReptoolLoader.UnloadActor();
        m_InteractingWith = string.Empty;

        DestroyCurrentOre();

        MoveCamToDefault();
    }

    #endregion

    #region Feed

    /// <summary>
    /// Detaches OnInteractionStart from the reptool's head-tool event and from each interaction of
    /// the glow actor. A null list or null entries are skipped. The IK controller reference is
    /// cleared, but m_ActorLogicGlowRef is kept.
    /// </summary>
    void RemoveDinoInteractionStartEventListener() {
        if(m_ReptoolIKController != null) {
            m_ReptoolIKController.OnHeadToolChanged -= OnInteractionStart;
            m_ReptoolIKController = null;
        }

        if (m_ActorLogicGlowRef != null) {
            List<BaseInteraction> interactions = m_ActorLogicGlowRef.GetInteractions();
            if (interactions != null) {
                foreach (BaseInteraction interaction in interactions) {
                    if ( interaction != null ) {
                        interaction.OnInteractionStart -= OnInteractionStart;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Feeds whichever loaded character matches m_InteractingWith. If that character is turned
    /// away, the button is disabled and feeding waits for the rotation back to the default angle. A
    /// name matching neither loader does nothing.
    /// </summary>
    void OnFeed() {

        if (m_InteractingWith == m_DinoLoader.CharacterName) {
            if (m_DinoLoader.Rotator.IsAtDefaultAngle) {
                FeedDino();
            }
            else {
                m_UiFlow.EnableInteractionButton(false);
                m_DinoLoader.Rotator.OnRotationEnd += RotateThenFeedDino;
                m_DinoLoader.Rotator.RotateToDefaultAngle();
            }
        }
        else if (m_InteractingWith == m_ReptoolLoader.CharacterName) {
            if (m_ReptoolLoader.Rotator.IsAtDefaultAngle) {
                FeedReptool();
            }
            else {
                m_UiFlow.EnableInteractionButton(false);
                m_ReptoolLoader.Rotator.OnRotationEnd += RotateThenFeedReptool;
                m_ReptoolLoader.Rotator.RotateToDefaultAngle();
            }
        }
    }

    /// <summary>
    /// Does nothing if the dino has no feed interaction or is already busy. The ore spawn flag is
    /// false here and true for a reptool. The done and trigger handlers are removed in
    /// OnDinoEatInteractionDone, and OnFeedStart is raised only on this dino path.
    /// </summary>
    void FeedDino() {
        if (m_DinoLoader.FeedInteract != null && !m_DinoLoader.IsInteracting) {
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.TY_CHOMPING_WITH_ROCKS_IN_HIS_MOUTH.ToString());

            m_UiFlow.EnableInteractionButton(false);
            m_OreGiver.SpawnOreToEat(false, m_DinoLoader.CharacterName);
            m_DinoLoader.FeedInteract.OnEatInteractionDone += OnDinoEatInteractionDone;
            m_DinoLoader.FeedInteract.OnEatInteractionTrigger += OnEatInteractionTrigger;
            m_DinoLoader.FeedInteract.TriggerFeedInteraction();

            OnFeedStart();
        }
    }

    void FeedReptool() {
        if (m_ReptoolLoader.FeedInteract != null && !m_ReptoolLoader.IsInteracting) {
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.TY_CHOMPING_WITH_ROCKS_IN_HIS_MOUTH.ToString());

            m_UiFlow.EnableInteractionButton(false);
            m_OreGiver.SpawnOreToEat(true, m_ReptoolLoader.CharacterName);
            m_ReptoolLoader.FeedInteract.OnEatInteractionDone += OnReptoolEatInteractionDone;
            m_ReptoolLoader.FeedInteract.OnEatInteractionTrigger += OnEatInteractionTrigger;
            m_ReptoolLoader.FeedInteract.TriggerFeedInteraction();
        }
    }

    /// <summary>
    /// Unhooks itself first, so later rotations do not feed again. The button is turned back on
    /// before FeedDino, so it stays usable if the feed guard refuses.
    /// </summary>
    void RotateThenFeedDino() {
        m_DinoLoader.Rotator.OnRotationEnd -= RotateThenFeedDino;
        m_UiFlow.EnableInteractionButton(true);
        FeedDino();
    }

    void RotateThenFeedReptool() {
        m_ReptoolLoader.Rotator.OnRotationEnd -= RotateThenFeedReptool;
        m_UiFlow.EnableInteractionButton(true);
        FeedReptool();
    }

    /// <summary>
    /// Removes both handlers added in FeedReptool and turns the button back on.
    /// </summary>
    void OnReptoolEatInteractionDone() {
        m_ReptoolLoader.FeedInteract.OnEatInteractionDone -= OnReptoolEatInteractionDone;
        m_ReptoolLoader.FeedInteract.OnEatInteractionTrigger -= OnEatInteractionTrigger;
        m_UiFlow.EnableInteractionButton(true);
    }

    /// <summary>
    /// Fired partway through the eat animation to remove the ore before the done event arrives.
    /// </summary>
    void OnEatInteractionTrigger() {
        DestroyCurrentOre();
    }

    /// <summary>
    /// Also called from Back, so leaving mid-feed does not leave the spawned ore behind.
    /// </summary>
    void DestroyCurrentOre() {
        m_OreGiver.DeleteSpawnedOre();
    }

    /// <summary>
    /// Detaches the handlers added in FeedDino, turns the button back on and raises OnFeedEnd to
    /// pair with OnFeedStart.
    /// </summary>
    void OnDinoEatInteractionDone() {
        m_DinoLoader.FeedInteract.OnEatInteractionDone -= OnDinoEatInteractionDone;
        m_DinoLoader.FeedInteract.OnEatInteractionTrigger -= OnEatInteractionTrigger;
        m_UiFlow.EnableInteractionButton(true);
        OnFeedEnd();
    }

    #endregion

    #region Repair
    /// <summary>
    /// Repair always targets the dino slot. Like feeding, it first rotates the dino back to the
    /// default angle if needed.
    /// </summary>
    void OnRepair() {


        if (m_DinoLoader.Rotator.IsAtDefaultAngle) {
            RepairDino();
        }
        else {
            m_UiFlow.EnableInteractionButton(false);
            m_DinoLoader.Rotator.OnRotationEnd += RotateThenRepairDino;
            m_DinoLoader.Rotator.RotateToDefaultAngle();
        }

    }

    void RotateThenRepairDino() {
        m_DinoLoader.Rotator.OnRotationEnd -= RotateThenRepairDino;
        RepairDino();
    }

    /// <summary>
    /// Needs the dino as the current target, a repair interaction, no interaction in progress and a
    /// repair behaviour on the loaded reptool. The reptool plays the animation, and the dino's
    /// RepairInteract reports completion.
    /// </summary>
    void RepairDino() {
        if (m_InteractingWith == m_DinoLoader.CharacterName && m_DinoLoader.RepairInteract != null && !m_DinoLoader.IsInteracting) {
            ReptoolRepairBehavior reptoolRepairBehavior = m_ReptoolLoader.GetComponentInChildren<ReptoolRepairBehavior>();
            if( reptoolRepairBehavior != null ) {
                m_UiFlow.EnableInteractionButton(false);
                m_DinoLoader.RepairInteract.OnRepairInteractionDone += OnDinoRepairInteractionDone;

                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.REVVIT_DRILL.ToString());
                reptoolRepairBehavior.PlayRandomRepairAnim();
            }
        }
    }

    /// <summary>
    /// Removes the one-shot done handler and turns the button back on.
    /// </summary>
    void OnDinoRepairInteractionDone() {
        m_DinoLoader.RepairInteract.OnRepairInteractionDone -= OnDinoRepairInteractionDone;
        m_UiFlow.EnableInteractionButton(true);
    }

    #endregion

    #region Wash

    /// <summary>
    /// Washing is handed to the shared wash controller for the current character. A one-shot
    /// OnWashDone handler stops the water sound and turns the button back on.
    /// </summary>
    void OnWash() {
        if (m_InteractingWith == m_DinoLoader.CharacterName) {
            if (m_DinoLoader.WashInteract != null && !m_DinoLoader.IsInteracting && m_WashBabyTortoolsController != null) {
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.PLACEHOLDER_WATER.ToString());

                m_UiFlow.EnableInteractionButton(false);
                m_WashBabyTortoolsController.OnWashDone += OnDinoWashInteractionDone;
                m_WashBabyTortoolsController.WashCharacter(m_DinoLoader);
            }
        }
        else if (m_InteractingWith == m_ReptoolLoader.CharacterName && m_ReptoolLoader.WashInteract != null && !m_ReptoolLoader.IsInteracting ) {
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.PLACEHOLDER_WATER.ToString());

            m_UiFlow.EnableInteractionButton(false);
            m_WashBabyTortoolsController.OnWashDone += OnReptoolWashInteractionDone;
            m_WashBabyTortoolsController.WashCharacter(m_ReptoolLoader); 
        }
    }

    void OnDinoWashInteractionDone() {
        MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.PLACEHOLDER_WATER.ToString());
        m_WashBabyTortoolsController.OnWashDone -= OnDinoWashInteractionDone;
        m_UiFlow.EnableInteractionButton(true);
    }

    void OnReptoolWashInteractionDone() {
        MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.PLACEHOLDER_WATER.ToString());
        m_WashBabyTortoolsController.OnWashDone -= OnReptoolWashInteractionDone;
        m_UiFlow.EnableInteractionButton(true);
    }
    #endregion

    #region Talk

    /// <summary>
    /// Shows the listening emote and starts the microphone interaction. The done handler hides the
    /// emote, unhooks itself and clears the talk state.
    /// </summary>
    void OnTalk() {
        if (m_InteractingWith == m_DinoLoader.CharacterName) {
            if (m_DinoLoader.MicInteract != null) {
                m_DinoLoader.ShowEmote("TEmote_LISTENING");
                m_DinoLoader.MicInteract.StartMicInteraction();
                m_DinoLoader.MicInteract.OnMicInteractionDone += OnDinoMicInteractionDone;
                m_UiFlow.SetTalkActive(true);
            }
        }
        else if (m_InteractingWith == m_ReptoolLoader.CharacterName && m_ReptoolLoader.MicInteract != null) {
            m_ReptoolLoader.ShowEmote("TEmote_LISTENING");
            m_ReptoolLoader.MicInteract.StartMicInteraction();
            m_ReptoolLoader.MicInteract.OnMicInteractionDone += OnReptoolMicInteractionDone;
            m_UiFlow.SetTalkActive(true);
        }
    }

    void OnReptoolMicInteractionDone() {
        m_ReptoolLoader.HideEmote("TEmote_LISTENING");
        m_ReptoolLoader.MicInteract.OnMicInteractionDone -= OnReptoolMicInteractionDone;
        m_UiFlow.SetTalkActive(false);
    }

    void OnDinoMicInteractionDone() {
        m_DinoLoader.HideEmote("TEmote_LISTENING");
        m_DinoLoader.MicInteract.OnMicInteractionDone -= OnDinoMicInteractionDone;
        m_UiFlow.SetTalkActive(false);
    }

    #endregion


    #region CharacterAction

    /// <summary>
    /// The interaction button stays disabled while either actor is being rotated.
    /// </summary>
    public void OnRotationStart() {
        m_UiFlow.EnableInteractionButton(false);
    }

    void OnRotationEnd() {
        m_UiFlow.EnableInteractionButton(true);
    }

    /// <summary>
    /// Sets the dino as the button target, opens its menu and starts the camera move. The hello
    /// animation then plays when the move ends.
    /// </summary>
    private void StartInteractionsDino() {
        m_InteractingWith = m_DinoLoader.CharacterName;
        m_UiFlow.OpenDinotruxMenu();

        MoveCamToCharacterInteraction(m_InteractingWith);
    }

    /// <summary>
    /// The tween starts from wherever the camera is now, so a new request made mid-move continues
    /// smoothly. Setting the timer to the full duration starts the tween in UpdateCamera.
    /// </summary>
    private void MoveCamToCharacterInteraction(string aCharacterName) {
        m_UiFlow.EnableInteractionButton(false);
        m_MainCameraUICam.enabled = true;
        Transform theTransform = m_CameraPosition.GetCameraPositionByCharacterName(aCharacterName);

        m_StartCamOri = m_MainCamera.transform.rotation;
        m_StartCamPos = m_MainCamera.transform.position;
        m_WantedCamOri = theTransform.transform.rotation * Quaternion.Euler(m_CameraRefRotationOffset);
        m_WantedCamPos = theTransform.transform.position;

        m_CamTransitionTimer = m_CamTransitionDuration;
    }

    /// <summary>
    /// The UI camera is turned off at once rather than when the move ends.
    /// </summary>
    private void MoveCamToDefault() {
        m_MainCameraUICam.enabled = false;
        m_StartCamOri = m_MainCamera.transform.rotation;
        m_StartCamPos = m_MainCamera.transform.position;
        m_WantedCamOri = m_DefaultCamOri;
        m_WantedCamPos = m_DefaultCamPos;

        m_CamTransitionTimer = m_CamTransitionDuration;
    }

    /// <summary>
    /// Elapsed time is duration minus the remaining timer, mapped to 0..1 with ease-in-out sine.
    /// Example: with 1.5 s, after 0.75 s the value is 0.5, so the camera is halfway. When the timer
    /// runs out, the pose snaps exactly to the target and OnCamMovementEnd runs.
    /// </summary>
    private void UpdateCamera() {
        if (m_CamTransitionTimer >= 0) {
            m_CamTransitionTimer -= Time.deltaTime;
            float value = Interpolate.Ease(Interpolate.EaseType.EaseInOutSine)(0, 1, m_CamTransitionDuration - m_CamTransitionTimer, m_CamTransitionDuration);
            m_MainCamera.transform.rotation = Quaternion.Lerp(m_StartCamOri, m_WantedCamOri, value);
            m_MainCamera.transform.position = Vector3.Lerp(m_StartCamPos, m_WantedCamPos, value);

            if (m_CamTransitionTimer <= 0) {
                m_MainCamera.transform.rotation = m_WantedCamOri;
                m_MainCamera.transform.position = m_WantedCamPos;
                OnCamMovementEnd();
            }
        }
    }

    /// <summary>
    /// Triggers the hello animation on each initialised actor. A repair-mode reptool is skipped.
    /// </summary>
    void OnCamMovementEnd() {
        if (m_MainCamera.transform.position == m_WantedCamPos) {
            if (m_DinoLoader.IsInit) {
                m_DinoLoader.m_ActorBundleLoader.CurrentAnimator.SetTrigger("HelloTrigger");
                StartCoroutine(WaitDinoHelloCompleted());
            }
            if(m_ReptoolLoader.IsInit && !m_IsReptoolRepair) {
                m_ReptoolLoader.m_ActorBundleLoader.CurrentAnimator.SetTrigger("HelloTrigger");
                StartCoroutine(WaitReptoolHelloCompleted());
            }
        }
    }

    /// <summary>
    /// First waits until Idle is the next state, which means hello is blending out, then until Idle
    /// is current. Only then does the dino accept interactions, and the starter is turned off.
    /// Outside the tutorial this also arms the glow countdown on the dino and resets it whenever
    /// any of its interactions starts.
    /// </summary>
    IEnumerator WaitDinoHelloCompleted() {
        while (!m_DinoLoader.m_ActorBundleLoader.CurrentAnimator.GetNextAnimatorStateInfo(0).IsName("Idle")) {
            yield return 0;
        }
        while (!m_DinoLoader.m_ActorBundleLoader.CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
            yield return 0;
        }
        m_DinoLoader.EnableInteractions();
        m_DinoLoader.InteractStarter.enabled = false;

        m_UiFlow.EnableInteractionButton(true);

        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialActive()) {
            m_RandomGlowTimerActive = true;
            m_TimeBeforeGlowRemaining = m_TimeBeforeGlowConfigValue;
            m_ActorLogicGlowRef = m_DinoLoader;
            List<BaseInteraction> interactions = m_ActorLogicGlowRef.GetInteractions();
            foreach (BaseInteraction interaction in interactions)
            {
                if (interaction != null)
                {
                    interaction.OnInteractionStart += OnInteractionStart;
                }
            }
        }
    }

    /// <summary>
    /// Same two-phase wait for the reptool. Outside the tutorial and repair mode it also listens to
    /// the reptool's head-tool change, if the IK controller exists, to reset the glow countdown.
    /// </summary>
    IEnumerator WaitReptoolHelloCompleted() {
        while (!m_ReptoolLoader.m_ActorBundleLoader.CurrentAnimator.GetNextAnimatorStateInfo(0).IsName("Idle")) {
            yield return 0;
        }
        while (!m_ReptoolLoader.m_ActorBundleLoader.CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
            yield return 0;
        }
        m_ReptoolLoader.EnableInteractions();
        m_ReptoolLoader.InteractStarter.enabled = false;

        m_UiFlow.EnableInteractionButton(true);

        if (!MonoSingleton<TutorialManager>.Instance.IsTutorialActive() && !m_IsReptoolRepair) {
            m_RandomGlowTimerActive = true;
            m_TimeBeforeGlowRemaining = m_TimeBeforeGlowConfigValue;
            m_ActorLogicGlowRef = m_ReptoolLoader;
            m_ReptoolIKController = m_ReptoolLoader.m_ActorBundleLoader.DataMesh.GetComponent<RevvitIKController>();
            if(m_ReptoolIKController != null) {
                m_ReptoolIKController.OnHeadToolChanged += OnInteractionStart;
            }

            List<BaseInteraction> interactions = m_ActorLogicGlowRef.GetInteractions();
            foreach (BaseInteraction interaction in interactions) {
                if (interaction != null) {
                    interaction.OnInteractionStart += OnInteractionStart;
                }
            }
        }
    }

    /// <summary>
    /// Any interaction restarts the idle countdown and turns off a running glow. It has no effect
    /// while the timer is disarmed.
    /// </summary>
    void OnInteractionStart() {
        if (m_RandomGlowTimerActive){
            m_TimeBeforeGlowRemaining = m_TimeBeforeGlowConfigValue;
            if (m_ActorLogicGlowRef != null) {
                SelectionPartGlow selectionPartGlow = m_ActorLogicGlowRef.GetComponentInChildren<SelectionPartGlow>();
                if (selectionPartGlow != null) {
                    selectionPartGlow.m_GlowingActive = false;
                }
            }
        }
    }

    /// <summary>
    /// If the HUD does not allow clicking a character, the target name, menu and camera all stay as
    /// they were.
    /// </summary>
    void StartInteractionsReptool() {
        if (m_UiFlow.CanClickCharacter) {
            m_InteractingWith = m_ReptoolLoader.CharacterName;
            m_UiFlow.OpenReptoolMenu();

            MoveCamToCharacterInteraction(m_InteractingWith);
        }
    }

    #endregion

    /// <summary>
    /// The screen comes back through a coroutine wrapper. Its value is read only after the wrapper
    /// is yielded, and OnDestroy hides it.
    /// </summary>
    IEnumerator LoadEmoteScreen() {
        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.Emotes].m_Screen, EScreenMap.Value[EScreen.Emotes].m_Layer);
        yield return screen;
        m_EmoteScreen = screen.Value;
    }

    /// <summary>
    /// Removes any earlier entries first, so calling this again does not register the cheats twice.
    /// The returned handles are kept for RemoveCheat.
    /// </summary>
    private void AddCheat() {
        RemoveCheat();

        if (m_ListCheat == null) {
            m_ListCheat = new List<AbstractCheat>();
        }

        m_ListCheat.Add(MonoSingleton<CheatModule>.Instance.AddCheat(
            ECheatSection.Miscellaneous,
            CheatToggle.Create("Display Garage", OnCheatDisplayGarageCheat)
        ));

        m_ListCheat.Add(MonoSingleton<CheatModule>.Instance.AddCheat(
            ECheatSection.Miscellaneous,
            CheatToggle.Create("Display Dino/Reptool", OnCheatDisplayDinoReptool)
        ));

        m_ListCheat.Add(MonoSingleton<CheatModule>.Instance.AddCheat(
            ECheatSection.Miscellaneous,
            CheatNumericValue.Create("Set wait time glow : ", OnCheatWaitTimeGlow, 30, 5)
        ));
    }

    /// <summary>
    /// Clears the list after removing the entries, so a second call does nothing.
    /// </summary>
    private void RemoveCheat() {
        if (m_ListCheat != null) {
            foreach (AbstractCheat cheat in m_ListCheat) {
                MonoSingleton<CheatModule>.Instance.RemoveCheat(cheat);
            }
            m_ListCheat.Clear();
        }
    }

    /// <summary>
    /// Default delay, replaced in Start by the global config value.
    /// </summary>
    private float m_TimeBeforeGlowConfigValue = 20.0f;
    private float m_TimeBeforeGlowRemaining = 0;
    /// <summary>
    /// Armed after a hello animation outside the tutorial. Play and Back disarm it.
    /// </summary>
    private bool m_RandomGlowTimerActive = false;
    /// <summary>
    /// Actor whose animator and glow the countdown watches. Back does not clear it.
    /// </summary>
    private ActorLogic m_ActorLogicGlowRef = null;
    private RevvitIKController m_ReptoolIKController = null;
    /// <summary>
    /// Guards OnCharacterSelected against overlapping loads.
    /// </summary>
    private bool m_Loading = false;

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so turning the toggle back on finds the
    /// objects hidden earlier on layer 8.
    /// </summary>
    void OnCheatDisplayGarageCheat(bool aIsActive) {
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll<GameObject>();
        foreach (GameObject go in allObjects) {
            if (go.layer == 8) {
                go.SetActive(aIsActive);
            }
        }
    }

    void OnCheatDisplayDinoReptool(bool aIsActive) {
        m_DinoLoader.gameObject.SetActive(aIsActive);
        m_ReptoolLoader.gameObject.SetActive(aIsActive);
    }

    /// <summary>
    /// The new delay is used from the next reset of the countdown, not immediately.
    /// </summary>
    void OnCheatWaitTimeGlow(float aValue) {
        m_TimeBeforeGlowConfigValue = aValue;
    }

    /// <summary>
    /// Nothing to set up here; all loading happens in Start.
    /// </summary>
    protected override void Init () {
    }
}
