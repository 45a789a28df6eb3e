/*
 * Loads one character's actor through the bundle loader, then adds components to the same
 * GameObject according to the level type: a rotator plus template-driven touch interactions in the
 * garage interior, or an AI-driven Actor (a RivalActor for rivals) anywhere else. Init starts
 * StartLoadingActor, which waits for LoadActor, builds those components, hooks up any EmoteViewer
 * found in the loaded mesh, adds dirt and repair handlers for characters that are neither rivals
 * nor reptools, and only then sets the loaded flag. The per-template interaction methods do
 * nothing until that flag is set. The AI and movement methods forward to the Actor only when one
 * exists. UnloadActor destroys the added components, unloads the bundle and raises
 * OnActorDespawned with the previous character name.
 */
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TemplateManager = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.interaction;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.emote;
using Spine;

public class ActorLogic : MonoBehaviour
{
    public ActorBundleLoader m_ActorBundleLoader;

    /// <summary>
    /// True as soon as any registered interaction reports it is interacting, including the
    /// InteractionStarter. An empty list, as before loading or after unloading, gives false.
    /// </summary>
    public bool IsInteracting
    {
        get
        {
            foreach (BaseInteraction interaction in m_Interactions)
            {
                if (interaction.IsInteracting())
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsLoading
    {
        get
        {
            return m_ActorBundleLoader.IsLoading;
        }
    }

    public bool IsInit { get { return m_IsInit; } }

    public bool IsActorLoaded { get { return m_ActorLoaded; } }

    public string CharacterName { get { return m_CharacterName; } }

    public string ActorName { get { return m_ActorName; } }

    /// <summary>
    /// Starts as an empty lambda so UnloadActor can invoke it without a null check. Assigning with
    /// = replaces that default, while += adds to it.
    /// </summary>
    public Action<string> OnActorDespawned = (a) => { };

    /// <summary>
    /// Both navmesh names are only read by SetupForExterior when loading completes, so they must be
    /// set before Init for levels other than the garage interior.
    /// </summary>
    public string m_RivalNavmeshName;

    public string m_GaragePathNavmeshName;

    public TCharacter TemplateCharacter { get { return m_TCharacter; } }

    public TActor TemplateActor { get { return m_TActor; } }

    public InteractionStarter InteractStarter { get { return m_InteractionStarter; } }

    public WashInteraction WashInteract { get { return m_WashInteraction; } }

    public FeedInteraction FeedInteract { get { return m_FeedInteraction; } }

    public RepairInteraction RepairInteract { get { return m_RepairInteraction; } }

    public MicrophoneInteraction MicInteract { get { return m_MicInteraction; } }

    public CharacterRotator Rotator { get { return m_CharRotator; } }

    public SelectionPartGlow SelectionPartGlow { get { return m_SelectionPartGlow; } }

    string m_CharacterName;

    string m_ActorName;

    TCharacter m_TCharacter;

    TActor m_TActor;

    Actor m_Actor;

    InteractionStarter m_InteractionStarter;

    WashInteraction m_WashInteraction;

    FeedInteraction m_FeedInteraction;

    RepairInteraction m_RepairInteraction;

    MicrophoneInteraction m_MicInteraction;

    /// <summary>
    /// Holds every interaction component built by CreateInteractions, with the InteractionStarter
    /// last. The typed fields above point into this same list, so walking it is enough to enable,
    /// disable or destroy everything.
    /// </summary>
    List<BaseInteraction> m_Interactions = new List<BaseInteraction>();

    DirtinessHandler m_DirtyHandler;

    RepairHandler m_RepairHandler;

    CharacterRotator m_CharRotator;

    /// <summary>
    /// m_IsInit turns true the moment Init is called, while m_ActorLoaded stays false until the
    /// loading coroutine has finished. Together they separate "loading in progress" from "ready".
    /// </summary>
    bool m_IsInit = false;

    bool m_ActorLoaded = false;

    ELevelType m_LevelType;

    EmoteViewer m_EmoteViewer;

    SelectionPartGlow m_SelectionPartGlow;

    /// <summary>
    /// Returns the started coroutine so a caller can yield on it and continue only once the actor
    /// is fully set up.
    /// </summary>
    public Coroutine Init(string aCharacterName, string aActorName, ELevelType aLevelType)
    {
        m_IsInit = true;
        m_CharacterName = aCharacterName;
        m_ActorName = aActorName;
        m_LevelType = aLevelType;
        return StartCoroutine(StartLoadingActor());
    }

    IEnumerator StartLoadingActor()
    {
        // The character's typeItem and the actor template feed LoadActor. Later steps read
        // rotation angles, interactions and the animation behavior id from m_TActor.
        m_TCharacter = TCommonItemHelper.GetCharacterByName(m_CharacterName);
        m_TActor = TActorHelper.GetCharaterActorByName(m_TCharacter, m_ActorName);

        // Waits for the bundle so that DataMesh and CurrentAnimator, which every setup step below
        // uses, are available.
        yield return m_ActorBundleLoader.LoadActor((ETypeItem)m_TCharacter.typeItem, m_TActor, m_LevelType);

        var isRival = m_TCharacter is TRival;

        // The interior builds the rotator before the interactions because AddInteraction hands
        // m_CharRotator to TapToRotateInteraction. No Actor is created there, so the AI and
        // movement forwarders below do nothing in the interior.
        switch (m_LevelType)
        {
            case ELevelType.GARAGE_INTERIOR:
                CreateCharacterRotator();
                CreateInteractions();
                break;
            case ELevelType.GARAGE_PLAY_AREA:
                SetupForExterior(isRival);
                break;
            default:
                Logger.Log.Warn("Unknown Level type. Setting up character for the garage exterior.");
                SetupForExterior(isRival);
                break;
        }

        // The emote viewer is optional. When the loaded mesh has none, ShowEmote and HideEmote do
        // nothing.
        m_EmoteViewer = m_ActorBundleLoader.DataMesh.GetComponentInChildren<EmoteViewer>();

        if (m_EmoteViewer != null)
        {
            m_EmoteViewer.Init(m_CharacterName, null);
            m_EmoteViewer.enabled = true;
        }

        m_SelectionPartGlow = m_ActorBundleLoader.DataMesh.GetComponent<SelectionPartGlow>();

        // Rivals and reptools get no dirt or repair tracking. Outside the garage interior the
        // handlers are still added but not initialised.
        if (!isRival && m_TCharacter.typeItem != (int)ETypeItem.REPTOOL)
        {
            CreateDirtinessHandler(m_LevelType == ELevelType.GARAGE_INTERIOR);
            CreateRepairHandler(m_LevelType == ELevelType.GARAGE_INTERIOR);
        }

        SetupLevelUpListener();

        // Set last, so enable, disable and lookup calls made while any setup step above is
        // unfinished are ignored.
        m_ActorLoaded = true;
    }

    void SetupLevelUpListener()
    {
        CharacterLevelManager.Instance.OnCharacterLevelUp += OnCharacterLevelUp;
    }

    void OnCharacterLevelUp(string aCharacterUniqueName, int newLevel)
    {

    }

    /// <summary>
    /// Falls back to a 2.0 second rotation time when timeToRotate is 0 or negative. Only the x
    /// component of each rotation angle is used: angles (90,0,0) and (270,0,0) give valid angles 90
    /// and 270, and index 0 selects 90. With no angles, 0.0 is the only valid angle.
    /// </summary>
    void CreateCharacterRotator()
    {
        m_CharRotator = gameObject.AddComponent<CharacterRotator>();
        m_CharRotator.m_Animator = m_ActorBundleLoader.CurrentAnimator;
        m_CharRotator.m_DefaultAngleIndex = 0;

        if (m_TActor.timeToRotate <= 0.0f)
        {
            Logger.Log.Warn("TimeToRotate is <= 0 in the CMS. Setting to 2.0 seconds");
            m_CharRotator.m_RotationTime = 2.0f;
        }
        else
        {
            m_CharRotator.m_RotationTime = m_TActor.timeToRotate;
        }

        if (m_TActor.rotationAngles.Count == 0)
        {
            Logger.Log.Warn("No rotation angle has been defined in the CMS. Setting default angles to 0.0");
            m_CharRotator.m_ValidAngles.Add(0.0f);
        }
        else
        {
            for (int i = 0; i < m_TActor.rotationAngles.Count; ++i)
            {
                m_CharRotator.m_ValidAngles.Add(m_TActor.rotationAngles[i].x);
            }
        }
    }

    /// <summary>
    /// The animation behavior template is fetched from the template cache by the id stored on the
    /// actor template and cast to TAnimationBehavior before Actor.Init receives it.
    /// </summary>
    void SetupForExterior(bool aIsRival)
    {
        if (aIsRival)
        {
            m_Actor = gameObject.AddComponent<RivalActor>();
        }
        else
        {
            m_Actor = gameObject.AddComponent<Actor>();
        }
        var animBehavior = (TAnimationBehavior)TemplateManager.Instance.TemplateCache.Get(m_TActor.animationBehavior);
        m_Actor.Init(m_CharacterName, m_ActorBundleLoader.CurrentAnimator, m_ActorBundleLoader.DataMesh, aIsRival, animBehavior, m_RivalNavmeshName, m_GaragePathNavmeshName);
    }

    /// <summary>
    /// The handler is added in every level, so UnloadActor always has a component to remove. Init
    /// runs only for the garage interior.
    /// </summary>
    void CreateDirtinessHandler(bool aIsGarageInterior)
    {
        m_DirtyHandler = gameObject.AddComponent<DirtinessHandler>();
        if (aIsGarageInterior)
        {
            m_DirtyHandler.Init(m_CharacterName, m_ActorBundleLoader);
        }
    }

    void CreateRepairHandler(bool aIsGarageInterior)
    {
        m_RepairHandler = gameObject.AddComponent<RepairHandler>();
        if (aIsGarageInterior)
        {
            m_RepairHandler.Init(m_CharacterName, m_ActorBundleLoader);
        }
    }

    /// <summary>
    /// Interactions go first, then the other added components. DestroyImmediate removes them at
    /// once, so a following Init on this GameObject does not find the old components still
    /// attached. The character name is copied before the fields are cleared so the despawn event
    /// still receives it.
    /// </summary>
    public void UnloadActor()
    {
        RemoveInteractions();

        if (m_RepairHandler != null)
        {
            DestroyImmediate(m_RepairHandler);
            m_RepairHandler = null;
        }

        if (m_Actor != null)
        {
            DestroyImmediate(m_Actor);
            m_Actor = null;
        }

        if (m_DirtyHandler != null)
        {
            DestroyImmediate(m_DirtyHandler);
            m_DirtyHandler = null;
        }

        if (m_CharRotator != null)
        {
            DestroyImmediate(m_CharRotator);
            m_CharRotator = null;
        }

        var characterName = m_CharacterName;

        m_ActorBundleLoader.UnloadActor();

        m_IsInit = false;

        m_ActorLoaded = false;

        m_TActor = null;

        m_CharacterName = string.Empty;

        m_ActorName = string.Empty;

        OnActorDespawned(characterName);
    }

    /// <summary>
    /// Clears the typed fields and the list so a rebuild starts empty. Unknown interaction ids are
    /// skipped, and only the first default interaction is kept. Example: [Touch, DefaultA, Wash,
    /// DefaultB] adds Touch, then Wash, then DefaultA, then the InteractionStarter, and logs
    /// DefaultB at debug level.
    /// </summary>
    void CreateInteractions()
    {
        m_InteractionStarter = null;
        m_WashInteraction = null;
        m_RepairInteraction = null;
        m_FeedInteraction = null;
        m_MicInteraction = null;
        m_Interactions.Clear();

        TInteractionDefaultInfo defaultInteraction = null;
        TInteractionBaseInfo info;

        foreach (var interactionName in m_TActor.interactions)
        {
            info = TInteractionBaseHelper.GetInteractionById(interactionName);
            if (info == null)
            {
                continue;
            }
            if (info is TInteractionDefaultInfo)
            {
                if (defaultInteraction != null)
                {
                    Logger.Log.Debug("Two or more \"DefaultInteraction\" have been defined on the character. Only one must be present.");
                }
                else
                {
                    defaultInteraction = info as TInteractionDefaultInfo;
                }
            }
            else
            {
                AddInteraction(info);
            }
        }

        //This must be handled last
        if (defaultInteraction != null)
        {
            AddInteraction(defaultInteraction);
        }

        // The starter is added after all template-driven interactions and is also put in the list,
        // so IsInteracting, EnableInteractions and DisableInteractions cover it. It is bound to
        // the bundle collider named "InteractionStarter".
        m_InteractionStarter = gameObject.AddComponent<InteractionStarter>();
        m_InteractionStarter.InitInteractionStarter(this, m_ActorBundleLoader.GetColliderByName("InteractionStarter"));
        m_Interactions.Add(m_InteractionStarter);

        // When the bundle provides a collider named "DecorCollider", it is switched off once the
        // interior interactions exist.
        Collider decorCollider = m_ActorBundleLoader.GetColliderByName("DecorCollider");
        if (decorCollider != null)
        {
            decorCollider.enabled = false;
        }
    }

    /// <summary>
    /// The first matching type test decides which component is added. Feed, Repair, Wash and Mic
    /// components are also stored in the typed fields behind the public properties. A default
    /// template is delegated and returns early because its component needs its own collider list.
    /// Any other type logs an error and adds nothing.
    /// </summary>
    void AddInteraction(TInteractionBaseInfo aBaseInfo)
    {
        BaseInteraction interaction = null;
        if (aBaseInfo is TInteractionTapToRotateInfo)
        {
            interaction = gameObject.AddComponent<TapToRotateInteraction>();
            (interaction as TapToRotateInteraction).Init(m_CharRotator);
        }
        else if (aBaseInfo is TInteractionTouchInfo)
        {
            interaction = gameObject.AddComponent<TouchInteraction>();
        }
        else if (aBaseInfo is TInteractionTouchHoldInfo)
        {
            interaction = gameObject.AddComponent<TouchHoldInteraction>();
        }
        else if (aBaseInfo is TInteractionTouchHoldTextureAnimInfo)
        {
            interaction = gameObject.AddComponent<TouchHoldTextureAnimInteraction>();
            (interaction as TouchHoldTextureAnimInteraction).Init(m_ActorBundleLoader.DataMesh.m_MeshRenderer);
        }
        else if (aBaseInfo is TInteractionTouchToggleInfo)
        {
            interaction = gameObject.AddComponent<TouchToggleInteraction>();
        }
        else if (aBaseInfo is TInteractionRubInfo)
        {
            interaction = gameObject.AddComponent<RubInteraction>();
        }
        else if (aBaseInfo is TInteractionDragInfo)
        {
            interaction = gameObject.AddComponent<DragInteraction>();
        }
        else if (aBaseInfo is TInteractionFeed)
        {
            m_FeedInteraction = gameObject.AddComponent<FeedInteraction>();
            interaction = m_FeedInteraction;
        }
        else if (aBaseInfo is TInteractionRepair)
        {
            m_RepairInteraction = gameObject.AddComponent<RepairInteraction>();
            interaction = m_RepairInteraction;
        }
        else if (aBaseInfo is TInteractionWash)
        {
            m_WashInteraction = gameObject.AddComponent<WashInteraction>();
            interaction = m_WashInteraction;
        }
        else if (aBaseInfo is TInteractionMicInfo)
        {
            m_MicInteraction = gameObject.AddComponent<MicrophoneInteraction>();
            interaction = m_MicInteraction;
        }
        else if (aBaseInfo is TInteractionDefaultInfo)
        {
            CreateDefaultInteractions(aBaseInfo as TInteractionDefaultInfo);
            return;
        }

        if (interaction == null)
        {
            Logger.Log.Error("Could not create the interaction " + aBaseInfo.GetType().ToString() + " on " + gameObject.name);
            return;
        }

        interaction.Init(aBaseInfo, this);
        m_Interactions.Add(interaction);
    }

    void CreateDefaultInteractions(TInteractionDefaultInfo aInfo)
    {
        // Only non-trigger colliders under the loaded mesh's animator are used, and only those on
        // the layer named by layerName that carry no UIEventListener. An unknown layer name makes
        // NameToLayer return -1, so no collider matches and no DefaultInteraction is created.
        Collider[] colliders = m_ActorBundleLoader.DataMesh.m_Animator.GetComponentsInChildren<Collider>();
        int defaultLayer;

        defaultLayer = LayerMask.NameToLayer(aInfo.layerName);

        List<Collider> collidersToUse = new List<Collider>(colliders.Length);
        foreach (Collider col in colliders)
        {
            if (!col.isTrigger && col.gameObject.layer == defaultLayer && col.GetComponent<UIEventListener>() == null)
            {
                collidersToUse.Add(col);
            }
        }

        if (collidersToUse.Count > 0)
        {
            BaseInteraction interaction = gameObject.AddComponent<DefaultInteraction>();
            (interaction as DefaultInteraction).Init(aInfo, this, collidersToUse);
            m_Interactions.Add(interaction);
        }
    }

    /// <summary>
    /// Sets enabled on every component in the list, the InteractionStarter included.
    /// </summary>
    public void EnableInteractions()
    {
        if (!m_ActorLoaded)
        {
            return;
        }

        foreach (var interaction in m_Interactions)
        {
            interaction.enabled = true;
        }
    }

    public void DisableInteractions()
    {
        if (!m_ActorLoaded)
        {
            return;
        }

        foreach (var interaction in m_Interactions)
        {
            interaction.enabled = false;
        }
    }

    /// <summary>
    /// Matches by template Id rather than by reference. Every matching component is enabled, and
    /// components without BaseInteractionInfo are skipped.
    /// </summary>
    public void EnableInteraction(TInteractionBaseInfo aTemplate)
    {
        if (!m_ActorLoaded)
        {
            return;
        }

        foreach (var interaction in m_Interactions)
        {
            if (interaction.BaseInteractionInfo != null && interaction.BaseInteractionInfo.Id == aTemplate.Id)
            {
                interaction.enabled = true;
            }
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy and ignores the loaded flag. Callers that add or
    /// remove entries change what the other methods here see.
    /// </summary>
    public List<BaseInteraction> GetInteractions()
    {
        return m_Interactions;
    }

    /// <summary>
    /// Returns the first component whose template Id matches, or null when nothing matches or the
    /// actor is not yet loaded.
    /// </summary>
    public BaseInteraction GetInteraction(TInteractionBaseInfo aTemplate)
    {
        if (!m_ActorLoaded)
        {
            return null;
        }

        foreach (var interaction in m_Interactions)
        {
            if (interaction.BaseInteractionInfo != null && interaction.BaseInteractionInfo.Id == aTemplate.Id)
            {
                return interaction;
            }
        }

        return null;
    }

    /// <summary>
    /// Like EnableInteraction, this disables every component whose template Id matches.
    /// </summary>
    public void DisableInteraction(TInteractionBaseInfo aTemplate)
    {
        if (!m_ActorLoaded)
        {
            return;
        }

        foreach (var interaction in m_Interactions)
        {
            if (interaction.BaseInteractionInfo != null && interaction.BaseInteractionInfo.Id == aTemplate.Id)
            {
                interaction.enabled = false;
            }
        }
    }

    /// <summary>
    /// After the components are destroyed, the list and the typed references are cleared so that no
    /// property keeps handing out a destroyed component.
    /// </summary>
    void RemoveInteractions()
    {
        foreach (var interaction in m_Interactions)
        {
            DestroyImmediate(interaction);
        }

        m_Interactions.Clear();

        m_InteractionStarter = null;
        m_WashInteraction = null;
        m_RepairInteraction = null;
        m_FeedInteraction = null;
        m_MicInteraction = null;
    }

    /// <summary>
    /// This and the following forwarders act only when SetupForExterior has created an Actor. They
    /// do nothing in the garage interior or after UnloadActor.
    /// </summary>
    public void ApplySpeedModifier(float aSpeedMultiplier, float aSpeedStep)
    {
        if (m_Actor != null)
        {
            m_Actor.ApplySpeedModifier(aSpeedMultiplier, aSpeedStep);
        }
    }

    public void RemoveSpeedModifier(float aSpeedStep)
    {
        if (m_Actor != null)
        {
            m_Actor.RemoveSpeedModifier(aSpeedStep);
        }
    }

    public void PauseAI()
    {
        if (m_Actor != null)
        {
            m_Actor.PauseAI();
        }
    }

    public void ResumeAI()
    {
        if (m_Actor != null)
        {
            m_Actor.ResumeAI();
        }
    }

    public void ResumeAIWithResetBehaviorTree()
    {
        if (m_Actor != null)
        {
            m_Actor.ResumeAIWithResetBehaviorTree();
        }
    }

    public void ApplyStimuli(string aStimuliTemplateName)
    {
        if (m_Actor != null)
        {
            m_Actor.ApplyStimuli(aStimuliTemplateName);
        }
    }

    /// <summary>
    /// Movement goes straight to the Actor's NavAgent destination.
    /// </summary>
    public void GotoPosition(Vector3 aPosition)
    {
        if (m_Actor != null)
        {
            m_Actor.NavAgent.SetDestination(aPosition);
        }
    }

    /// <summary>
    /// A null or empty name hides whatever emote is showing. A name with no matching TEmote
    /// template leaves the current emote unchanged. aTimeInSeconds is passed through unchanged.
    /// </summary>
    public void ShowEmote(string aEmoteTemplateName, float aTimeInSeconds = 0.0f)
    {
        if (m_EmoteViewer != null)
        {
            if (string.IsNullOrEmpty(aEmoteTemplateName))
            {
                m_EmoteViewer.HideEmote();
            }
            else
            {
                var emotes = TemplateManager.Instance.TemplateCache.GetByType<TEmote>();
                var tEmote = emotes.Find(x => x.Name == aEmoteTemplateName);
                if (tEmote != null)
                {
                    m_EmoteViewer.ShowEmote(tEmote, aTimeInSeconds);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the emote template by exact name and hides only that emote. Unknown names are
    /// ignored.
    /// </summary>
    public void HideEmote(string aEmoteTemplateName)
    {
        if (m_EmoteViewer != null)
        {
            var emotes = TemplateManager.Instance.TemplateCache.GetByType<TEmote>();
            var tEmote = emotes.Find(x => x.Name == aEmoteTemplateName);
            if (tEmote != null)
            {
                m_EmoteViewer.HideEmote(tEmote);
            }
        }
    }
}
