/*
 * Runs a one-shot feed that is started by an external call rather than by touch input.
 * TriggerFeedInteraction fires the feed animation trigger, lowers the character's hunger need,
 * removes one ore and saves the profile. Progress afterwards comes from animation events relayed
 * by the AnimEventListener on the animator's object. An "EatTrigger" message raises
 * OnEatInteractionTrigger, and an "EatEnd" message clears the interacting flag and raises
 * OnEatInteractionDone.
 */
using UnityEngine;
using System;
using com.garrarel.dinotrux.character.interaction;
using com.garrarel.dinotrux.ai;

public class FeedInteraction : BaseInteraction {
	
	const string END_ANIMATION_TRIGGER = "EatEnd";
	const string EAT_ANIMATION_TRIGGER = "EatTrigger";
	
	bool m_IsInteracting;
	
	//----------------------------------------
	public System.Action OnEatInteractionDone = delegate(){};
	public System.Action OnEatInteractionTrigger = delegate(){};
	//----------------------------------------
	

	//----------------------------------------
	protected override void RegisterInputEvent () {
		
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		
	}
	
	//----------------------------------------
	void Start () {
		// Requires an AnimEventListener on the animator's object and m_Animator already set by
		// Start. The subscriptions made here are removed in OnDestroy.
		AnimEventListener tempAnimEvent = m_Animator.GetComponent<AnimEventListener>();
		tempAnimEvent.AnimationTriggerEvent += OnAnimationTriggerEvent;
		tempAnimEvent.AnimationEndEvent += OnAnimationEndEvent;
	}

	//----------------------------------------
	protected override void OnDestroy () {
		AnimEventListener tempAnimEvent = m_Animator.GetComponent<AnimEventListener>();	
		tempAnimEvent.AnimationTriggerEvent -= OnAnimationTriggerEvent;
		tempAnimEvent.AnimationEndEvent -= OnAnimationEndEvent;
		
		base.OnDestroy();
	}
	
	//----------------------------------------
	void OnAnimationEndEvent (string aMessage) {
		// Only the end message clears m_IsInteracting; any other message is ignored.
		if (aMessage == END_ANIMATION_TRIGGER) {
			m_IsInteracting = false;
			OnEatInteractionDone();
		}
	}
	
	//----------------------------------------
	void OnAnimationTriggerEvent (string aMessage) {
		if (aMessage == EAT_ANIMATION_TRIGGER) {
			OnEatInteractionTrigger();
		}
	}
	
	//----------------------------------------
	TInteractionFeed GetInteractionFeedInfo () {
		return m_InteractionBaseInfo as TInteractionFeed;
	}
	
	//----------------------------------------
	public void TriggerFeedInteraction () {
		// While the actor is busy, the call changes nothing: no animation, hunger or ore update.
		if (!m_Actor.IsInteracting) {
			
			m_IsInteracting = true;
			
			// Dispatch the interaction start event
			OnInteractionStart();
			
			m_Animator.SetTrigger(GetInteractionFeedInfo().feedTriggerName);
			
			// Reduce eat need value
			TNeeds tempHungerNeed = CharacterStateManager.Instance.GetCharacterNeed(m_Actor.CharacterName, ENeedType.EAT);
			if (tempHungerNeed != null) {
				// Floored at minValue. Example: current 5, removed per feed 3, min 0 gives 2;
				// current 1 gives max(0, -2) = 0.
				int tempUpdatedValue = Mathf.Max(tempHungerNeed.minValue, tempHungerNeed.currentValue - TGlobalConfigHelper.GetHungerRemovedPerFeed()); 
				CharacterStateManager.Instance.SetNeedValue(tempHungerNeed, tempUpdatedValue);
			}
			
			// Remove an ore
			BelmeZa.MonoSingleton<PlayerProfile>.Instance.RemoveOre(1);
			BelmeZa.MonoSingleton<PlayerProfile>.Instance.SaveAll();
		}
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return m_IsInteracting;
	}
}
