/*
 * Runs one wash across several helpers. WashCharacter starts every helper that has a locator for
 * the actor and counts them in m_BabyWashCount. The first helper to start washing triggers the
 * actor's wash interaction, and when that interaction is done every helper is told to end. Each
 * helper's OnWashEnd decrements the count, and OnWashDone fires when the count reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class WashingBabyTortoolsController : MonoBehaviour
 {

	//////////////////////////////////////////////////////////////////////////
	// public members
	public List<WashingBabyTortool> m_BabyTortools = new List<WashingBabyTortool>(); 
	//////////////////////////////////////////////////////////////////////////
	private int m_BabyWashCount; 
	private ActorLogic m_ActorLogic; 
	public System.Action OnWashDone = () => {}; 
	void Start()
	{
		foreach(WashingBabyTortool lBB in m_BabyTortools)
		{
			// Subscribed once for this object's lifetime, so every OnWashEnd from these helpers
			// decrements the count.
			lBB.OnWashEnd += OnAllBabiesWashDone; 
		}
	}

	public void WashCharacter(ActorLogic aActor)
	{
		if (m_BabyWashCount != 0)
		{
			Logger.Log.Warn("Cannot wash char, at least one baby tortool is still washing."); 
			return; 
		}
		m_ActorLogic = aActor; 
		if (!m_BabyTortools.Exists(lBB => lBB.CanWashCharacter(m_ActorLogic.CharacterName)))
		{
			OnWashDone(); 
			return; 
		}
		m_ActorLogic.WashInteract.PrepareForWash(); 
		foreach(WashingBabyTortool lBB in m_BabyTortools)
		{
			if(lBB.CanWashCharacter(m_ActorLogic.CharacterName))
			{
				lBB.OnWashStart += OnBabyWashStart; 
				// Counting before WashCharacter matters, because a rejected request raises
				// OnWashEnd at once and decrements this count.
				++m_BabyWashCount; 
				lBB.WashCharacter(m_ActorLogic.CharacterName); 
			}
		}
	}

	void OnBabyWashStart()
	{
		// unregister to any baby that already launched their wash 
		UnregisterToBabiesWashStart(); 
		// This runs once per wash, because the handler has just been removed from every helper.
		m_ActorLogic.WashInteract.OnWashInteractionDone += OnCharacterWashDone; 
		m_ActorLogic.WashInteract.TriggerWashInteraction(); 
	}

	void OnCharacterWashDone()
	{
		m_ActorLogic.WashInteract.OnWashInteractionDone -= OnCharacterWashDone; 
		foreach(WashingBabyTortool lBB in m_BabyTortools)
		{
			// Helpers outside this wash also get the flag; their next WashCharacter call clears
			// it.
			lBB.TriggerEndWash(); 
		}
	}

	void OnAllBabiesWashDone()
	{
		--m_BabyWashCount; 
		if (m_BabyWashCount == 0)
		{
			// If no helper could wash this character WashCharacter raises OnWashDone directly and
			// never prepares the actor.
			OnWashDone(); 
		}
	}

	void UnregisterToBabiesWashStart()
	{
		foreach(WashingBabyTortool lBB in m_BabyTortools)
		{
			lBB.OnWashStart -= OnBabyWashStart; 
		}
	}
}
