using System;
using System.Collections.Generic;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;
using com.garrarel.dinotrux.character;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Main class for the overall need system.
/// Attached to all Actors.
/// Handles Need stats as well as Moods BT system.
/// </summary>
public class NeedSystem : MonoBehaviour
{
    /// <summary>
    /// A list of NeedSystem.
    /// This list is quite useful for some stimulus application
    /// if the stimulus applies to all characters.
    /// It allows to iterate through every needSystems without messing with scene object name.
    /// </summary>
    public static List<NeedSystem> m_NeedSystemList = new List<NeedSystem>();

    /// <summary>
    /// The current Moods list.
    /// </summary>
    private List<TMoods> m_Moods;

    /// <summary>
    /// The current Need list.
    /// </summary>
    private List<TNeeds> m_Needs;

    /// <summary>
    /// The current mood.
    /// </summary>
    private TMoods m_CurrentMood;

    /// <summary>
    /// The current active state.
    /// </summary>
    private bool m_Active;

    /// <summary>
    /// The current ready state.
    /// </summary>
    private bool m_Ready;

    /// <summary>
    /// True if AI was paused with function PauseAI.
    /// </summary>
    private bool m_PausedAI;

    /// <summary>
    /// returns the unique name of the character.
    /// </summary>
    public string CharacterUniqueName { get { return m_Actor.CharacterUniqueName; } }

    /// <summary>
    /// True if this need system is registered for the status icon.
    /// </summary>
    private bool m_RegisteredStatus;

    /// <summary>
    /// The Actor reference.
    /// </summary>
    public Actor m_Actor;

    /// <summary>
    /// Character behind the actor.
    /// </summary>
    private TCharacter m_Character;

    /// <summary>
    /// TBehavior associated to this character.
    /// </summary>
    private TBehavior m_Behavior;

    /// <summary>
    /// Root node of the BT set for the current mood.
    /// </summary>
    private BehaviorRoot m_BehaviorRoot;

    /// <summary>
    /// Current running node in the BT.
    /// </summary>
    private BehaviorBase m_RunningNode;

    /// <summary>
    /// Returns the current running BT (for debug only).
    /// </summary>
    public BehaviorRoot CurrentBehaviorRootDebug { get { return m_BehaviorRoot; } }

    /// <summary>
    /// Returns true if AI behavior tree was paused with the function PauseAI.
    /// </summary>
    public bool IsPausedAI { get { return m_PausedAI; }}

    /// <summary>
    /// Gets the current blackboard dynamic data infos.
    /// </summary>
    /// <value>The current black board.</value>
    public BlackBoardProject CurrentBlackBoard
    {
        get
        {
            // Null until a mood has loaded a tree.
            if (m_BehaviorRoot == null) { return null; }

            return m_BehaviorRoot.CurrentBlackBoard;
        }
    }

    public event Action OnSatisfactionLevelChanged = delegate { };
    private ESatisfactionLevel m_CurrentSatisfactionLevel = ESatisfactionLevel.NEUTRAL;

    private List<Stimulus> m_PendingStimulus = new List<Stimulus>();

    /// <summary>
    /// Init reference to the Actor.
    /// </summary>
    /// <param name="aActor">A actor.</param>
    public void Init(Actor aActor)
    {
        m_Actor = aActor;
    }

    /// <summary>
    /// Find TBehavior associated to character,
    /// builds the needs and moods, and activates the system.
    /// </summary>
    public void Start()
    {
        // Each early return below leaves the system inactive and not registered, with m_Needs
        // null, so a later OnDestroy that reaches the need loop would throw.
        m_Character = TCommonItemHelper.GetCharacterByName(CharacterUniqueName);
        if (m_Character == null)
        {
            Debug.LogError("TCharacter cannot be found for character " + CharacterUniqueName);
            return;
        }

        m_Behavior = TBehaviorHelper.GetBehaviorByCharacter(CharacterUniqueName);
        if (m_Behavior == null)
        {
            Debug.LogError("TBehavior cannot be found for character " + CharacterUniqueName);
            return;
        }

        // Build Needs list from TBehavior
        CreateNeeds();

        // Build Moods list from TBehavior
        m_Moods = new List<TMoods>();
        foreach (String moodId in m_Behavior.moods)
        {
            TMoods tMoods = NeedsUtil.GetMoodsById(moodId);
            m_Moods.Add(tMoods);
        }

        // Activation happens before registration, so the first Update can pick a mood and load the
        // tree.
        Activate();

        // Add to Need System list
        m_NeedSystemList.Add(this);

        TCharacter tCharacter = TCommonItemHelper.GetCharacterByName(CharacterUniqueName);
        // Only playable characters register for the status icon. Satisfaction changes are only
        // tracked for registered systems.
        if (tCharacter != null && tCharacter.typeItem == (int)ETypeItem.DINOTRUX)
        {
            TStatusIconConfigHelper.RegisterNeedSystem(this);
            m_RegisteredStatus = true;
        }

        UpdateSatisfactionLevel();
    }

    /// <summary>
    /// Build list of TNeed for this character, using TBehavior and the CharacterStateManager (to retrieve values).
    /// </summary>
    private void CreateNeeds()
    {
        // Get character need values from persistence.
        List<TNeeds> characterTNeeds = CharacterStateManager.Instance.GetCharacterNeeds(CharacterUniqueName);
        TCharacter tCharacter = TCommonItemHelper.GetCharacterByName(CharacterUniqueName);

        m_Needs = new List<TNeeds>();
        foreach (String needId in m_Behavior.needs)
        {
            TNeeds tNeed = NeedsUtil.GetNeedsById(needId);

            // We don't cancel the original need value for Rivals neither for not persistant needs.
            if (!(tCharacter is TRival) && !tNeed.notPersistant && characterTNeeds != null)
            {
                TNeeds tNeedLastPlayed = characterTNeeds.Find(x => x.need == tNeed.need);
                if (tNeedLastPlayed != null)
                {
                    tNeed = tNeedLastPlayed;
                }
            }

            // Make a copy of original value to avoid modifying game config values
            m_Needs.Add(NeedsUtil.Clone(tNeed));
        }
    }

    /// <summary>
    /// Save Needs values before destroying.
    /// </summary>
    public void OnDestroy()
    {
        if (CharacterStateManager.IsInstantiated)
        {
            foreach (TNeeds need in m_Needs)
            {
                if (need.notPersistant)
                {
                    // Non-persistent needs are saved as 0 so they start from their base value next
                    // time.
                    need.currentValue = 0;
                }

                CharacterStateManager.Instance.SetCharacterNeed(CharacterUniqueName, need);
            }
        }

        m_NeedSystemList.Remove(this);
        m_RunningNode = null;

        if (m_BehaviorRoot != null)
        {
            m_BehaviorRoot.Dispose();
            m_BehaviorRoot = null;
        }
    }

    /// <summary>
    /// Applies a stimulus to this need system.
    /// Simply adds TStimuli to a pending list, which will be applied on the next update (useful in order to manage the order of updates from the moods system).
    /// </summary>
    /// <param name="aStimuli">A stimuli.</param>
    public void ApplyStimuli(TStimuli aStimuli)
    {
        List<Stimulus> stimulusToApply = TStimuliHelper.GetStimulusToApply(aStimuli);

        // Check if the stimulus can be applied to this character, and add it to the pending list.
        foreach (Stimulus stimulus in stimulusToApply)
        {
            // Filters stimuli by character id unless the stimulus applies to all characters.
            if(stimulus.applyAllCharacter || stimulus.character.Contains(m_Character.Id))
            {
                // Queued rather than applied now, so need values only change at the start of
                // Update, before the mood is re-evaluated.
                m_PendingStimulus.Add(stimulus);
            }
        }
    }

    /// <summary>
    /// Activates the AI.
    /// </summary>
    public void Activate()
    {
        m_Active = true;
    }

    /// <summary>
    /// Deactivates the AI.
    /// </summary>
    public void Deactivate()
    {
        m_Active = false;
    }

    /// <summary>
    /// Update the current Need of the Actor, the current Mood, and execute the Behavor Tree.
    /// </summary>
    public void Update()
    {
        if (m_Active)
        {
            // Apply the pending stimulus.
            foreach (Stimulus stimulus in m_PendingStimulus)
            {
                TNeeds needToUpdate = m_Needs.Find(x => x.need == stimulus.need);
                if (needToUpdate != null)
                {
                    NeedsUtil.AddValue(stimulus.value, needToUpdate);
                }
            }
            // The queue is only drained while active, so stimuli pile up during Deactivate and
            // apply all together on reactivation.
            m_PendingStimulus.Clear();

            // Update Mood
            UpdateMood();

            // Update Status Icon
            if(m_RegisteredStatus)
            {
                UpdateSatisfactionLevel();
            }

            // If we are ready and not in pause
            if (m_Ready && !m_PausedAI)
            {
                // m_Ready is only set once a tree has loaded, so the root is never null here.
                ExecuteBehavior();
            }
        }
    }

    /// <summary>
    /// Execute the BT.
    /// </summary>
    private void ExecuteBehavior()
    {
        if (m_RunningNode == null)
        {
            // Restart the tree from top
            m_BehaviorRoot.ResetStatus();
            m_RunningNode = m_BehaviorRoot.Execute();
        }
        else
        {
            // By default, we always restart to Root after a full execute,
            // So need for top reset here.
            m_RunningNode.ResetStatus();

            BehaviorBase nextRunning = m_RunningNode.Execute();
            // When the leaf stops running, execution goes up through its parent to the next
            // sibling. A null result means the next tick restarts from the root.
            if (nextRunning == null)
            {
                //restart execute parent
                m_RunningNode = m_RunningNode.RestartExecuteParent();
            }
        }
    }

    /// <summary>
    /// Sets the pause to true; The AI will stop executing until ResumeAI is called.
    /// </summary>
    public void PauseAI()
    {
        m_PausedAI = true;
    }

    /// <summary>
    /// Resume after PauseAI Was called.
    /// </summary>
    public void ResumeAI()
    {
        m_PausedAI = false;
    }

    /// <summary>
    /// Resume after PauseAI Was called but restart from the beginning.
    /// </summary>
    public void ResumeAIWithResetBehaviorTree()
    {
        m_PausedAI = false;
        if (m_Actor != null)
        {
            m_Actor.OnBTReset(m_BehaviorRoot.CurrentBlackBoard);
        }

        // ACTION_FLAG must survive the blackboard clear, so it is read first and written back
        // afterwards.
        object actionID = null;
        // First save ID before resetting the blackboard with the Gift action.
        if (m_BehaviorRoot.CurrentBlackBoard.ContainsKey(EBlackboardInformation.ACTION_FLAG))
        {
            // Save the current action id.
            actionID = m_BehaviorRoot.CurrentBlackBoard.GetValue(EBlackboardInformation.ACTION_FLAG);
        }

        // Make sure we restart from the start, and have all information in current InteractableActor
        m_BehaviorRoot.ClearBlackBoard();

        // Then add the action id back again.
        if (actionID != null)
        {
            m_BehaviorRoot.CurrentBlackBoard.Add(EBlackboardInformation.ACTION_FLAG, actionID);
        }

        // Make sure we restart from the start
        m_RunningNode = null;
        // Restores navigation agent control. This throws if m_Actor is null, although the null
        // check above allows it.
        m_Actor.NavAgent.updateRotation = true;
        m_Actor.NavAgent.updatePosition = true;
    }

    /// <summary>
    /// Function which update the current mood. First, try to update the highest priority need, then any others.
    /// </summary>
    private void UpdateMood()
    {
        // Find the highest need.
        TNeeds highestNeeds = FindHighestNeed();

        if (highestNeeds == null)
        {
            Debug.Log("No need defined, or no moods associated to any needs.");
        }
        else
        {
            //Find the mood related to the highest need
            TMoods moodToActivate = FindMoodToActivate(highestNeeds);
            ChangeMood(moodToActivate);
        }
    }

    private void UpdateSatisfactionLevel()
    {
        ESatisfactionLevel satisfactionLevel = SatisfactionLevelUtil.ComputeSatisfactionLevel(m_Needs);
        if (satisfactionLevel != m_CurrentSatisfactionLevel)
        {
            m_CurrentSatisfactionLevel = satisfactionLevel;
            OnSatisfactionLevelChanged();
        }
    }

    /// <summary>
    /// Find the need with the higher value.
    /// In case of multiple needs with the same value, move to next need at random.
    /// Mood won't change if a mood is already set with a value of 0 in his related needs.
    /// </summary>
    /// <returns>The highest need.</returns>
    private TNeeds FindHighestNeed()
    {
        TNeeds higherNeed = null;
        TNeeds currentNeed = null;

        foreach (TNeeds need in m_Needs)
        {
            TMoods associatedMoods = FindAssociatedMoods(need);

            // Remembers which need drives the current mood so ties can be resolved in favour of
            // keeping the mood.
            if (m_CurrentMood != null && m_CurrentMood == associatedMoods)
            {
                currentNeed = need;
            }

            if (associatedMoods != null)
            {
                if (higherNeed == null)
                {
                    higherNeed = need;
                }
                else if (higherNeed.currentValue < need.currentValue)
                {
                    higherNeed = need;
                }
            }
        }

        if (higherNeed != null)
        {
            List<TNeeds> sameValueNeeds = new List<TNeeds>();
            foreach (TNeeds need in m_Needs)
            {
                TMoods needMood = FindAssociatedMoods(need);
                if (needMood != null
                    && need.currentValue != 0
                    && need.currentValue == higherNeed.currentValue)
                {
                    // If the current mood's need is among the tied needs, it wins and the mood
                    // does not change. Otherwise a tied need is picked at random, for example one
                    // of two needs both at 5.
                    if (currentNeed == need)
                    {
                        higherNeed = currentNeed;
                        sameValueNeeds.Clear();
                        break;
                    }
                    else
                    {
                        sameValueNeeds.Add(need);
                    }
                }
            }

            if (sameValueNeeds.Count > 0)
            {
                higherNeed = sameValueNeeds[UnityEngine.Random.Range(0, sameValueNeeds.Count)];
            }

        }

        return higherNeed;
    }

    /// <summary>
    /// Find the Moods associated to a specific need.
    /// </summary>
    /// <returns>The associated moods.</returns>
    /// <param name="aNeeds">A needs.</param>
    private TMoods FindAssociatedMoods(TNeeds aNeeds)
    {
        foreach (TMoods mood in m_Moods)
        {
            if (mood.need == aNeeds.need)
            {
                return mood;
            }
        }

        return null;
    }

    /// <summary>
    /// Loop through Moods to find the one associated to a need.
    /// </summary>
    /// <param name="aNeeds">A needs.</param>
    private TMoods FindMoodToActivate(TNeeds aNeeds)
    {
        TMoods foundMood = null;

        // With several moods for the same need, the last one wins, while FindAssociatedMoods
        // returns the first.
        foreach (TMoods mood in m_Moods)
        {
            if (mood.need == aNeeds.need)
            {
                foundMood = mood;
            }
        }

        return foundMood;
    }

    /// <summary>
    /// Change character Mood.
    /// </summary>
    /// <param name="aNewMood">The new mood to set.</param>
    private void ChangeMood(TMoods aNewMood)
    {
        if (aNewMood == null)
        {
            Debug.LogError("ChangeMood ~~ Mood is null - Deactivate NeedSystem");
            // A missing mood turns the whole system off. Only a call to Activate brings it back.
            Deactivate();
            return;
        }

        // The tree is rebuilt only when the mood actually changes, so a running node keeps going
        // across ticks.
        if (m_CurrentMood != aNewMood)
        {
            if (CheatModule.m_IsDisplayAiMoodChange)
            {
                Debug.Log("Changing Mood to :" + (ENeedType)aNewMood.need + "");
            }
            m_CurrentMood = aNewMood;

            SetBT();
        }
    }

    /// <summary>
    /// Load the BT attached to current Mood.
    /// </summary>
    private void SetBT()
    {
        TBehaviorTree tTree;
        tTree = TBehaviorTreeHelper.GetBehaviorTreeById(m_CurrentMood.behaviorTree);
        if (tTree != null)
        {
            if (m_BehaviorRoot != null)
            {
                // The actor is told about the reset before the old tree and blackboard are
                // disposed, because it receives that blackboard.
                m_Actor.OnBTReset(m_BehaviorRoot.CurrentBlackBoard);
                m_BehaviorRoot.Dispose();
                m_BehaviorRoot = null;
                m_RunningNode = null;
            }
            // Each load builds a new tree and blackboard, so nothing on the old blackboard carries
            // over to the new mood.
            m_BehaviorRoot = BehaviorParser.Instance.LoadBehaviorTree(m_CurrentMood.behaviorTree, m_Actor);
            m_Ready = true;
        }
        else
        {
            // If the tree is missing, the old tree keeps running under the new mood.
            Debug.LogError("TBehaviorTree doesn't exist : " + m_CurrentMood.behaviorTree);
        }
    }

    /// <summary>
    /// List of current need.
    /// </summary>
    /// <value>The needs list.</value>
    public List<TNeeds> NeedsList { get { return m_Needs; } }

    /// <summary>
    /// Current mood.
    /// </summary>
    /// <value>The current moods.</value>
    public TMoods CurrentMoods { get { return m_CurrentMood; } }

    public ESatisfactionLevel CurrentSatisfactionLevel
    {
        get
        {
            return m_CurrentSatisfactionLevel;
        }
    }

    /// <summary>
    /// Applies stimulus to all need systems.
    /// </summary>
    public static void ApplyStimulusToAllNeedSystem(string aStimulusName)
    {
        TStimuli stimulus = TStimuliHelper.GetStimuliByName(aStimulusName);
        ApplyStimulusToAllNeedSystem(stimulus);
    }

    /// <summary>
    /// Applies stimulus to all need systems.
    /// </summary>
    public static void ApplyStimulusToAllNeedSystem(TStimuli aStimulus)
    {
        if (aStimulus != null)
        {
            // Only started systems are listed, so characters whose Start failed or has not run yet
            // are skipped.
            foreach (NeedSystem ns in m_NeedSystemList)
            {
                ns.ApplyStimuli(aStimulus);
            }
        }
    }

    public TBehavior BehaviorTemplate
    {
        get
        {
            return m_Behavior;
        }
    }
}
