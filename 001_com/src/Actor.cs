/*
 * Builds and runs a game character. Init stores its name, animator, mesh data, rival flag and
 * navmesh area names, and Start reads those values to add and wire the physics, need/AI,
 * navigation, animation, interaction, rock-detection and hurt components, so Init has to run
 * first. Start also subscribes to level-up, ore, player-interaction and animation events. Each
 * frame Update copies the AI blackboard's state and grab keys into the animation controller, while
 * animation events write flags back into that same blackboard. OnDestroy unsubscribes from
 * everything and destroys the components Start added.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.emote;
using com.garrarel.dinotrux.character;
using System.Collections.Generic;
using System.Collections;

public class Actor : MonoBehaviour
{
    private string m_CharacterUniqueName = null;
    private Animator m_Animator = null;
    private ActorDataMesh m_ActorDataMesh = null;
    /// <summary>
    /// Rivals skip the emote viewer and outro setup and may walk the rival navmesh area; every
    /// other actor has that area removed from its walkable mask.
    /// </summary>
    private bool m_IsRival = false;
    private TAnimationBehavior m_TAnimationBehavior = null;
    private string m_RivalNavmeshName = null;
    private string m_GarageNavmeshName = null;
    /// <summary>
    /// Holds the running speed ramp so that a new ramp can stop it first; ChangeSpeed sets it back
    /// to null when it finishes.
    /// </summary>
    private IEnumerator m_SpeedChangeCoroutine = null;

    private Rigidbody m_RigidBody = null;
    protected NeedSystem m_NeedSystem = null;
    private NavMeshAgent m_NavAgent = null;

    private AnimEventListener m_AnimEventListener = null;

    private BTAnimController m_BTAnimController = null;
    private ActorPlayerInteraction m_PlayerInteraction = null;
    private HurtBehavior m_HurtBeh = null;
    /// <summary>
    /// True from pick-up until landing; while it is set, Update skips the AI-to-animation sync and
    /// animation events that enable colliders are ignored.
    /// </summary>
    private bool m_PlayerInteracting = false;
    private RockDetection m_RockDetection = null;
    private EmoteViewer m_EmoteViewer = null;
    private OutroBehavior m_OutroBeh;

    /// <summary>
    /// Filled lazily by GrabbableRockTemplateIds from the character template.
    /// </summary>
    private List<string> m_GrabbableRockTemplateIds;

    /// <summary>
    /// Set by OnPlayDizzyVfx; Update clears it and hides the effect once the blackboard state is no
    /// longer "IsDizzy".
    /// </summary>
    private bool m_DizzyVfxPlaying = false;

    public string CharacterUniqueName
    {
        get { return m_CharacterUniqueName; }
    }

    public NavMeshAgent NavAgent
    {
        get { return m_NavAgent; }
    }

    public string RivalNavmeshName
    {
        get { return m_RivalNavmeshName; }
    }

    public string GaragePathNavmeshName
    {
        get { return m_GarageNavmeshName; }
    }

    public bool IsPlayerInteracting
    {
        get { return m_PlayerInteracting; }
    }

    /// <summary>
    /// Only stores values; Start, CreateNavMeshAgent and ApplySpeedModifier read them later.
    /// </summary>
    public void Init(string aCharUniqueName, Animator aAnimator, ActorDataMesh aActorDataMesh, bool aIsRival,
        TAnimationBehavior aTAnimationBehavior, string aRivalNavmeshName, string aGaragePathNavmeshName)
    {
        m_CharacterUniqueName = aCharUniqueName;
        m_Animator = aAnimator;
        m_ActorDataMesh = aActorDataMesh;
        m_IsRival = aIsRival;
        m_TAnimationBehavior = aTAnimationBehavior;
        m_RivalNavmeshName = aRivalNavmeshName;
        m_GarageNavmeshName = aGaragePathNavmeshName;
    }

    /// <summary>
    /// Virtual so RivalActor can extend it; the override calls this first.
    /// </summary>
    protected virtual void Start()
    {
        // The rigidbody is created before the interaction component because PlayerInteraction.Init
        // receives it.
        m_RigidBody = gameObject.AddComponent<Rigidbody>();
        SetupRigidBody();

        m_NeedSystem = gameObject.AddComponent<NeedSystem>();

        // Depends on Init: it reads the rival flag and area names, and it sets the speed from the
        // character template looked up by unique name.
        CreateNavMeshAgent();

        m_BTAnimController = gameObject.AddComponent<BTAnimController>();
        m_PlayerInteraction = gameObject.AddComponent<ActorPlayerInteraction>();

        m_AnimEventListener = GetComponentInChildren<AnimEventListener>();

        m_RockDetection = gameObject.AddComponent<RockDetection>();

        // Rock detection is centred on the core body part's bone and uses that part's detection
        // range.
        m_RockDetection.m_Range = m_ActorDataMesh.GetDetectionRangForBodyPart(EBodyPartType.CORE);
        m_RockDetection.m_DetectionPoint = m_ActorDataMesh.GetBoneForBodyPart(EBodyPartType.CORE);

        m_NeedSystem.Init(this);
        m_BTAnimController.Init(m_CharacterUniqueName, m_Animator, m_NavAgent, m_TAnimationBehavior);
        // Indexing [0] needs the mesh to define at least one "InteractionStarter" collider; an
        // empty list throws here.
        m_PlayerInteraction.Init(m_CharacterUniqueName, m_RigidBody,
            m_ActorDataMesh.GetColliderInfo("InteractionStarter")[0].m_Collider,
            m_BTAnimController);

		// The level-up events are shared by all characters, so both handlers compare the unique
		// name before acting.
		MonoSingleton<CharacterLevelManager>.Instance.OnCharacterLevelUp += OnCharacterLevelUp;
		MonoSingleton<CharacterLevelManager>.Instance.OnBodyPartLevelUp += OnBodyPartLevelUp;

		// For rivals, m_EmoteViewer and m_OutroBeh stay null, so ShowEmote and HideEmote do
		// nothing and Update never waits on an outro.
		if (!m_IsRival)
        {
            m_EmoteViewer = GetComponentInChildren<EmoteViewer>();
            if (m_EmoteViewer != null)
            {
                m_EmoteViewer.Init(m_CharacterUniqueName, m_Animator);
                m_EmoteViewer.enabled = true;
            }

            m_OutroBeh = GetComponent<OutroBehavior>();

            if (m_OutroBeh != null)
            {
                m_OutroBeh.Init(m_NavAgent, m_NeedSystem, m_PlayerInteraction, m_BTAnimController);
            }
        }

		m_HurtBeh = gameObject.AddComponent<HurtBehavior>();
		m_HurtBeh.Init(m_NeedSystem, m_Animator);

		// Both handlers are optional components and are initialised only when they are present.
		InitDirtyHandler();
		InitRepairHandler();

        RegisterPlayerInteractionEvents();

        // m_AnimEventListener is used without a null check, so a child AnimEventListener has to
        // exist.
        RegisterAnimEvents();

        // OnDestroy reverses this registration.
        MonoSingleton<ActorManager>.Instance.RegisterActor(this);

		MonoSingleton<OreManager>.Instance.OreAdded += OreAdded;
	}

	/// <summary>
	/// Each live Actor subscribes, so one ore addition leads to one PlayVO call per actor.
	/// </summary>
	private void OreAdded(GameObject aOre)
	{
		MonoSingleton<VoiceOverPlayer>.Instance.PlayVO(EVoiceOver.OreAdded.ToString());
	}

	/// <summary>
	/// Glows the levelled body part only when the mesh carries a SelectionPartGlow component.
	/// </summary>
	private void OnBodyPartLevelUp(string aCharacterUniqueName, EBodyPartType aBodyPartType, int aLevel)
    {
        if (m_CharacterUniqueName == aCharacterUniqueName)
        {
            SelectionPartGlow lPartGlow = m_ActorDataMesh.GetComponent<SelectionPartGlow>();
            if (lPartGlow != null)
            {
                lPartGlow.StartGlow(ESelectionPartConfigType.LEVEL_UP_GLOW, aBodyPartType);
            }
        }
    }

    /// <summary>
    /// Spawns the level-up effect at the actor and feeds a level-up stimulus into the need system.
    /// </summary>
    private void OnCharacterLevelUp(string aCharacterUniqueName, int aLevel)
    {
        if (aCharacterUniqueName == m_CharacterUniqueName)
        {
            OnTriggerVfx("DinotruxLevelUp");
            ApplyStimuli("STIMULI-LEVEL_UP");
        }
    }

    private void SetupRigidBody()
    {
        // A kinematic body is not moved by physics forces, so only code and the navmesh agent move
        // the actor.
        m_RigidBody.isKinematic = true;
        m_RigidBody.freezeRotation = true;
    }

    private void InitDirtyHandler()
    {
        DirtinessHandler lDirtHandler = GetComponent<DirtinessHandler>();

        ActorBundleLoader lActorBundle = GetComponent<ActorBundleLoader>();

        // Dirtiness needs both the handler and the bundle loader on the same object; if either is
        // missing, nothing is initialised.
        if (lDirtHandler != null  && lActorBundle != null)
        {
            lDirtHandler.Init(m_NeedSystem, lActorBundle);
        }
    }

    private void InitRepairHandler()
    {
        RepairHandler lRepairHandler = GetComponent<RepairHandler>();

        ActorBundleLoader lActorBundle = GetComponent<ActorBundleLoader>();

        if (lRepairHandler != null && lActorBundle != null)
        {
            lRepairHandler.Init(m_NeedSystem, lActorBundle);
        }
    }

    private void RegisterPlayerInteractionEvents()
    {
        m_PlayerInteraction.OnActorPickedUpEvent += OnActorPickedUp;
        m_PlayerInteraction.OnActorLandedEvent += OnActorLanded;
        m_PlayerInteraction.OnActorReleasedEvent += OnActorReleased;
    }

    private void UnregisterPlayerInteractionsEvents()
    {
        if (m_PlayerInteraction != null)
        {
            m_PlayerInteraction.OnActorPickedUpEvent -= OnActorPickedUp;
            m_PlayerInteraction.OnActorLandedEvent -= OnActorLanded;
            m_PlayerInteraction.OnActorReleasedEvent -= OnActorReleased;
        }
    }

    private void OnActorPickedUp()
    {
        // Rock-damage colliders are switched off first so a carried actor cannot hurt rocks.
        DisableDamageOnRocks();

        m_PlayerInteracting = true;
        // The agent and the AI stop while the actor is carried; OnActorLanded undoes both.
        m_NavAgent.enabled = false;
        m_NeedSystem.PauseAI();

        MonoSingleton<ActorManager>.Instance.ApplyStimuliActorPickedUp(this);
    }

    private void DisableDamageOnRocks()
    {
        // Collects every ApplyDamageOnRockOnContact in the children and deactivates both its
        // object and the component.
        List<ApplyDamageOnRockOnContact> lApplyDamageOnRockOnContactList = new List<ApplyDamageOnRockOnContact>();
        GetComponentsInChildren<ApplyDamageOnRockOnContact>(lApplyDamageOnRockOnContactList);

        foreach (ApplyDamageOnRockOnContact lApplyDamageOnRockOnContact in lApplyDamageOnRockOnContactList)
        {
            lApplyDamageOnRockOnContact.gameObject.SetActive(false);
            lApplyDamageOnRockOnContact.enabled = false;
        }
    }

    private void OnActorLanded()
    {
        m_PlayerInteracting = false;
        m_NavAgent.enabled = true;
        // The behavior tree is reset rather than resumed, so the AI does not continue a task from
        // before the pick-up.
        m_NeedSystem.ResumeAIWithResetBehaviorTree();
    }

    private void OnActorReleased()
    {
        MonoSingleton<ActorManager>.Instance.ApplyStimuliActorReleased(this);
    }

    private void CreateNavMeshAgent()
    {
        m_NavAgent = gameObject.AddComponent<NavMeshAgent>();

        if (!m_IsRival)
        {
            // Turns the area index into a single bit; & 31 keeps the shift within 0 to 31. For
            // example, an index of 3 gives 1 << 3 = 8, and &= ~8 clears bit 3 so the agent cannot
            // path through that area.
            int lRivalNavmeshLayer = 1 << (NavMesh.GetNavMeshLayerFromName(m_RivalNavmeshName) & 31);
            
            m_NavAgent.walkableMask &= ~lRivalNavmeshLayer;
        }

        // Every actor loses the garage area, while only non-rivals also lose the rival area.
        int lGarageNavmeshLayer = 1 << (NavMesh.GetNavMeshLayerFromName(m_GarageNavmeshName) & 31);

        m_NavAgent.walkableMask &= ~lGarageNavmeshLayer;

        // A step of 1 is not below 1, so the template move speed is applied at once with no ramp.
        ApplySpeedModifier(1f, 1f);
    }

    protected virtual void Update()
    {
        // This check comes before the early return so the dizzy effect is hidden even while the
        // actor is carried or in its outro.
        if (m_DizzyVfxPlaying)
        {
            BlackBoardProject lDizzyBlackBoard = m_NeedSystem.CurrentBlackBoard;
            string lCurrentState = lDizzyBlackBoard != null ? (string) lDizzyBlackBoard.GetValue(EBlackboardInformation.STATE) : null;

            if (string.IsNullOrEmpty(lCurrentState) || lCurrentState != "IsDizzy")
            {
                m_DizzyVfxPlaying = false;
                m_ActorDataMesh.m_DizzyFX.SetActive(false);
            }
        }

        // While carried or playing its outro, the actor leaves the animator alone and ignores
        // blackboard hits.
        if (m_PlayerInteracting || (m_OutroBeh != null && m_OutroBeh.IsPlayingOutro))
        {
            return;
        }


        BlackBoardProject lCurrentBlackBoard = m_NeedSystem.CurrentBlackBoard;

        if (lCurrentBlackBoard != null)
        {
            if (lCurrentBlackBoard.ContainsKey(EBlackboardInformation.STATE))
            {
                m_BTAnimController.SetState((string)lCurrentBlackBoard.GetValue(EBlackboardInformation.STATE));
            }
            else
            {
                // With no STATE key the actor falls back to its idle bool.
                m_BTAnimController.SetState(m_BTAnimController.m_IdleBool);
            }

            if (lCurrentBlackBoard.ContainsKey(EBlackboardInformation.GRAB_ROCK))
            {
                m_BTAnimController.SetGrab(true);
            }
            else
            {
                m_BTAnimController.SetGrab(false);
            }

            // HIT_BY_ROCK is one-shot: a stimulus is applied only when a state is set and that
            // state is not in the ignore list, and the key is removed either way so each hit is
            // handled once.
            if (lCurrentBlackBoard.ContainsKey(EBlackboardInformation.HIT_BY_ROCK))
            {
                if (lCurrentBlackBoard.ContainsKey(EBlackboardInformation.STATE) 
                    && (!m_BTAnimController.m_ConditionIgnoreHitByRock.Contains((string)lCurrentBlackBoard.GetValue(EBlackboardInformation.STATE))))
                {
                    ApplyStimuli("STIMULI_HIT_BY_ROCK");
                }

                lCurrentBlackBoard.RemoveKey(EBlackboardInformation.HIT_BY_ROCK);
            }
        }
    }

    public BTAnimController BTAnimController
    {
        get { return m_BTAnimController; }
    }

    private void RegisterAnimEvents()
    {
        m_AnimEventListener.AnimationEndEvent += OnAnimationEndEvent;
        m_AnimEventListener.AnimationTriggerEvent += OnAnimationTrigger;
        m_AnimEventListener.TriggerCollider += OnTriggerColliderAnimEvent;
        m_AnimEventListener.TriggerVfx += OnTriggerVfx;
        m_AnimEventListener.PlayDizzyVfxEvent += OnPlayDizzyVfx;
    }

    /// <summary>
    /// The null check lets OnDestroy call this even if no listener was found.
    /// </summary>
    private void UnregisterAnimEvents()
    {
        if (m_AnimEventListener != null)
        {
            m_AnimEventListener.AnimationEndEvent -= OnAnimationEndEvent;
            m_AnimEventListener.AnimationTriggerEvent -= OnAnimationTrigger;
            m_AnimEventListener.TriggerCollider -= OnTriggerColliderAnimEvent;
            m_AnimEventListener.TriggerVfx -= OnTriggerVfx;
            m_AnimEventListener.PlayDizzyVfxEvent -= OnPlayDizzyVfx;
        }
    }

    /// <summary>
    /// Spawns the named effect from the FX pool at the actor's position and rotation; nothing
    /// happens if RockManager has no such pool.
    /// </summary>
    private void OnTriggerVfx(string aVfxName)
    {
        ObjectSpawner lPoolGroup = MonoSingleton<RockManager>.Instance.GetPoolGroup(PoolGroupName.FX);
        if (lPoolGroup != null)
        {
            lPoolGroup.Spawn(aVfxName, transform.position, transform.rotation, null);
        }
    }

    private void OnPlayDizzyVfx()
    {
        // Only meshes that define a dizzy effect raise the flag that Update later clears.
        if (m_ActorDataMesh.m_DizzyFX != null)
        {
            m_DizzyVfxPlaying = true;
            m_ActorDataMesh.m_DizzyFX.SetActive(true);
        }
    }

    /// <summary>
    /// Sets ANIM_END in the blackboard for the AI to read; the animation name itself is not used.
    /// </summary>
    private void OnAnimationEndEvent(string aAnim)
    {
        BlackBoardProject lCurrentBlackBoard = m_NeedSystem.CurrentBlackBoard;

        if (lCurrentBlackBoard != null)
        {
            lCurrentBlackBoard.Add(EBlackboardInformation.ANIM_END, true);
        }
    }

    private void OnAnimationTrigger(string aTriggerName)
    {
        BlackBoardProject lCurrentBlackBoard = m_NeedSystem.CurrentBlackBoard;

        if (lCurrentBlackBoard != null)
        {
            lCurrentBlackBoard.Add(EBlackboardInformation.TRIGGER, aTriggerName);
        }
    }

    private void OnTriggerColliderAnimEvent(string aColliderName, bool aEnable)
    {
        // Enable requests are dropped while the actor is carried, but disable requests still go
        // through.
        if (m_PlayerInteracting && aEnable)
        {
            return;
        }

        List<ActorColliderInfo> lCollidersInfo = m_ActorDataMesh.GetColliderInfo(aColliderName);

        foreach (ActorColliderInfo lColliderInfo in lCollidersInfo)
        {
            Collider lCollider = lColliderInfo.m_Collider;
            ApplyDamageOnRockOnContact lApplyDamageOnRockOnContact = lCollider.gameObject.GetComponent<ApplyDamageOnRockOnContact>();

            if (lApplyDamageOnRockOnContact != null)
            {
                // Each enable re-runs Init with the current need system.
                if (aEnable)
                {
                    lApplyDamageOnRockOnContact.gameObject.SetActive(true);
                    lApplyDamageOnRockOnContact.enabled = true;
                    lApplyDamageOnRockOnContact.Init(m_NeedSystem);
                }
                else
                {
                    lApplyDamageOnRockOnContact.gameObject.SetActive(false);
                    lApplyDamageOnRockOnContact.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// XP goes through CharacterLevelManager, and any level-up comes back through
    /// OnCharacterLevelUp.
    /// </summary>
    public void GiveExperience(int aXP)
    {
        MonoSingleton<CharacterLevelManager>.Instance.AddXp(m_CharacterUniqueName, aXP);
    }

    private void OnDestroy()
    {
        // Each manager is touched only when IsInstantiated reports that it exists.
        if (MonoSingleton<CharacterLevelManager>.IsInstantiated)
        {
            MonoSingleton<CharacterLevelManager>.Instance.OnCharacterLevelUp -= OnCharacterLevelUp;
            MonoSingleton<CharacterLevelManager>.Instance.OnBodyPartLevelUp -= OnBodyPartLevelUp;
        }

        if (MonoSingleton<ActorManager>.IsInstantiated)
        {
            MonoSingleton<ActorManager>.Instance.UnregisterActor(this);
        }

		if (MonoSingleton<OreManager>.IsInstantiated)
		{
			MonoSingleton<OreManager>.Instance.OreAdded -= OreAdded;
		}

		// Stops any speed ramp before its reference is cleared below.
		StopAllCoroutines();

        UnregisterAnimEvents();
        UnregisterPlayerInteractionsEvents();

        if (m_NeedSystem != null)
        {
            Destroy(m_NeedSystem);
            m_NeedSystem = null;
        }

        if (m_NavAgent != null)
        {
            Destroy(m_NavAgent);
            m_NavAgent = null;
        }

        if (m_BTAnimController != null)
        {
            Destroy(m_BTAnimController);
            m_BTAnimController = null;
        }

        if (m_RigidBody != null)
        {
            Destroy(m_RigidBody);
            m_RigidBody = null;
        }

        if (m_PlayerInteraction != null)
        {
            Destroy(m_PlayerInteraction);
            m_PlayerInteraction = null;
        }

        if (m_HurtBeh != null)
        {
            Destroy(m_HurtBeh);
            m_HurtBeh = null;
        }

        if (m_RockDetection != null)
        {
            Destroy(m_RockDetection);
            m_RockDetection = null;
        }

        m_SpeedChangeCoroutine = null;
        m_Animator = null;
    }

    /// <summary>
    /// Adds the key to the shared ACTION_FLAG list, creating the list on first use. The list stored
    /// in the blackboard is changed in place, and duplicates are skipped: with flags ["A"], adding
    /// "A" leaves it unchanged, while adding "B" gives ["A","B"].
    /// </summary>
    public void AddActionKeyToBlackBoard(string aActionKey)
    {
        if (m_NeedSystem && m_NeedSystem.CurrentBlackBoard != null)
        {
            BlackBoardProject lCurrentBlackBoard = m_NeedSystem.CurrentBlackBoard;
            List<string> lActionFlags;

            if (lCurrentBlackBoard.ContainsKey(EBlackboardInformation.ACTION_FLAG))
            {
                lActionFlags = (List<string>)lCurrentBlackBoard.GetValue(EBlackboardInformation.ACTION_FLAG);
            }
            else
            {
                lActionFlags = new List<string>();
                lCurrentBlackBoard.Add(EBlackboardInformation.ACTION_FLAG, lActionFlags);
            }

            if (!lActionFlags.Contains(aActionKey))
            {
                lActionFlags.Add(aActionKey);
            }
        }
    }

    /// <summary>
    /// Looks up the stimulus template by name; a null result is ignored by the overload below.
    /// </summary>
    public void ApplyStimuli(string aStimuliTemplateName)
    {
        ApplyStimuli(TStimuliHelper.GetStimuliByName(aStimuliTemplateName));
    }

    public void ApplyStimuli(TStimuli aStimuli)
    {
        if (aStimuli != null && m_NeedSystem != null)
        {
            m_NeedSystem.ApplyStimuli(aStimuli);
        }
    }

    public ActorDataMesh ActorDataMesh
    {
        get { return m_ActorDataMesh; }
    }

    public void OnStateReset(BlackBoardProject aBlackBoard)
    {
        OnBTReset(aBlackBoard);
    }

    /// <summary>
    /// Undoes what an interrupted behavior left behind: it stops the agent unless
    /// DONT_STOP_NAV_MESH is set, hides the emote, drops the grab animation, frees the reserved
    /// rock and ore, and detaches any held rock.
    /// </summary>
    public void OnBTReset(BlackBoardProject aBlackBoard)
    {
        if (aBlackBoard == null)
        {
            return;
        }

        if (!aBlackBoard.ContainsKey(EBlackboardInformation.DONT_STOP_NAV_MESH) && m_NavAgent != null && m_NavAgent.enabled)
        {
            m_NavAgent.Stop(true);
            // Restores agent control of position and rotation in case a behavior turned it off.
            m_NavAgent.updatePosition = true;
            m_NavAgent.updateRotation = true;
        }

        if (m_EmoteViewer != null && aBlackBoard.ContainsKey(EBlackboardInformation.EMOTE))
        {
            m_EmoteViewer.HideEmote((TEmote)aBlackBoard.GetValue(EBlackboardInformation.EMOTE));
        }

        if (m_BTAnimController != null)
        {
            m_BTAnimController.SetGrab(false);
        }

        if (aBlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ROCK))
        {
            GameObject lPossibleRock = (GameObject)aBlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ROCK);
            if (lPossibleRock != null)
            {
                // The reserved object must carry a Rock component; it is marked free again and its
                // rock behavior is switched back on.
                lPossibleRock.GetComponent<Rock>().IsAttributed = false;
                lPossibleRock.GetComponent<Rock>().SetRockBehavior(true);
            }
        }
        
        if (aBlackBoard.ContainsKey(EBlackboardInformation.GRAB_ROCK))
        {
            GameObject lGrabRock = (GameObject)aBlackBoard.GetValue(EBlackboardInformation.GRAB_ROCK);
            if (lGrabRock != null)
            {
                // Unparenting releases the held rock from the actor's hierarchy before its
                // behavior is switched back on.
                lGrabRock.transform.parent = null;
                lGrabRock.GetComponent<Rock>().SetRockBehavior(true);
            }
        }

        if (aBlackBoard.ContainsKey(EBlackboardInformation.ATTRIBUTED_ORE))
        {
            GameObject lPossibleOre = (GameObject)aBlackBoard.GetValue(EBlackboardInformation.ATTRIBUTED_ORE);
            if (lPossibleOre != null)
            {
                lPossibleOre.GetComponentInChildren<Ore>().IsAttributed = false;
            }
        }
    }

    /// <summary>
    /// Sets the target speed to template moveSpeed times the multiplier. A step strictly between 0
    /// and 1 ramps toward it over frames, and any other step sets it at once. For example,
    /// moveSpeed 4, multiplier 0.5 and step 0.1 ramp toward 2. Radius, acceleration and angular
    /// speed always come from the template.
    /// </summary>
    public void ApplySpeedModifier(float aSpeedMultiplier, float aStepSpeed)
    {
        if (m_NavAgent != null)
        {
            TCharacter lCharacterInfo = TCommonItemHelper.GetCharacterByName(m_CharacterUniqueName);

            if (lCharacterInfo != null)
            {
                if (aStepSpeed < 1 && aStepSpeed > 0f)
                {
                    // Stops the previous ramp so that two ramps never change the speed at the same
                    // time.
                    if (m_SpeedChangeCoroutine != null)
                    {
                        StopCoroutine(m_SpeedChangeCoroutine);
                    }

                    m_SpeedChangeCoroutine = ChangeSpeed(lCharacterInfo.moveSpeed * aSpeedMultiplier, aStepSpeed);
                    StartCoroutine(m_SpeedChangeCoroutine);
                }
                else
                {
                    m_NavAgent.speed = lCharacterInfo.moveSpeed * aSpeedMultiplier;
                }

                m_NavAgent.radius = lCharacterInfo.navMeshAgentSize;
                m_NavAgent.acceleration = lCharacterInfo.acceleration;
                m_NavAgent.angularSpeed = lCharacterInfo.angularSpeed;

                // A lower avoidance priority counts as more important in Unity, so rivals outrank
                // dinotrux and dinotrux outrank reptools; other types keep their current priority.
                switch((ETypeItem)lCharacterInfo.typeItem)
                {
                    case ETypeItem.RIVAL:
                        m_NavAgent.avoidancePriority = 20;
                        break;
                    case ETypeItem.DINOTRUX:
                        m_NavAgent.avoidancePriority = 25;
                        break;
                    case ETypeItem.REPTOOL:
                        m_NavAgent.avoidancePriority = 50;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Adds or subtracts the step once per frame until the speed passes the target, then snaps to
    /// it. For example, from 4 toward 2 with step 0.3 it goes 3.7, 3.4 ... 2.2, 1.9, then is set to
    /// 2.
    /// </summary>
    IEnumerator ChangeSpeed(float aTargetSpeed, float aStepSpeed)
    {
        if (m_NavAgent != null)
        {
            if (aTargetSpeed > m_NavAgent.speed)
            {
                while (aTargetSpeed > m_NavAgent.speed)
                {
                    m_NavAgent.speed += aStepSpeed;
                    yield return 0;
                }
            }
            else
            {
                while (aTargetSpeed < m_NavAgent.speed)
                {
                    m_NavAgent.speed -= aStepSpeed;
                    yield return 0;
                }
            }

            // Be sure that it is what we want
            m_NavAgent.speed = aTargetSpeed;
        }

        // Clearing the field tells ApplySpeedModifier that no ramp is running.
        m_SpeedChangeCoroutine = null;
    }

    /// <summary>
    /// Returns to the plain template speed, ramping when the step lies between 0 and 1.
    /// </summary>
    public void RemoveSpeedModifier(float aSpeedStep)
    {
        ApplySpeedModifier(1f, aSpeedStep);
    }

    /// <summary>
    /// The agent is stopped only when enabled; the need system is not null-checked, so this needs
    /// Start to have run.
    /// </summary>
    public void PauseAI()
    {
        if(m_NavAgent != null && m_NavAgent.enabled)
        {
            m_NavAgent.Stop(true);
        }
        m_NeedSystem.PauseAI();
    }

    public void ResumeAI()
    {
        m_NeedSystem.ResumeAI();
    }

    public void ResumeAIWithResetBehaviorTree()
    {
        m_NeedSystem.ResumeAIWithResetBehaviorTree();
    }

    public TBehavior BehaviorTemplate
    {
        get
        {
            return m_NeedSystem.BehaviorTemplate;
        }
    }

    /// <summary>
    /// Finds the emote template by name among all TEmote templates; it does nothing for rivals or
    /// unknown names.
    /// </summary>
    public void ShowEmote(string aEmoteTemplateName, float aTimeInSeconds = 0f)
    {
        if (m_EmoteViewer != null)
        {
            List<TEmote> lListEmotes = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.GetByType<TEmote>();

            TEmote lEmoteTemplate = lListEmotes.Find(x => x.Name == aEmoteTemplateName);

            if (lEmoteTemplate != null)
            {
                m_EmoteViewer.ShowEmote(lEmoteTemplate, aTimeInSeconds);
            }
        }
    }

    public void HideEmote(string aEmoteTemplateName)
    {
        if (m_EmoteViewer != null)
        {
            List<TEmote> lListEmotes = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.GetByType<TEmote>();

            TEmote lEmoteTemplate = lListEmotes.Find(x => x.Name == aEmoteTemplateName);

            if (lEmoteTemplate != null && m_EmoteViewer != null)
            {
                m_EmoteViewer.HideEmote(lEmoteTemplate);
            }
        }
    }

    /// <summary>
    /// True from Start until OnDestroy clears the need system.
    /// </summary>
    public bool IsNeedSystemReady()
    {
        return m_NeedSystem != null;
    }

    public List<string> GrabbableRockTemplateIds
    {
        get
        {
            // If no template is found the field stays null, so the next call tries the lookup
            // again.
            if(m_GrabbableRockTemplateIds == null)
            {
                TCharacter lInfo = TCommonItemHelper.GetCharacterByName(m_CharacterUniqueName);

                if (lInfo != null)
                {
                    m_GrabbableRockTemplateIds = lInfo.grabbableRocks;
                }
            }

            return m_GrabbableRockTemplateIds;
        }
    }

    public NeedSystem NeedSystem
    {
        get { return m_NeedSystem; }
    }

    /// <summary>
    /// Returns null rather than throwing when the need system is gone.
    /// </summary>
    public BlackBoardProject BlackBoard
    {
        get
        {
            if (NeedSystem == null)
            {
                return null;
            }

            return NeedSystem.CurrentBlackBoard;
        }
    }
}
