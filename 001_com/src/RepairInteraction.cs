/*
 * Spreads a repair over several external calls. TriggerRepairInteraction raises the repair bool
 * and records the repair need's starting and target values. SetRepairProgression(percentage) moves
 * the need between those two values. TriggerRepairEndInteraction lowers the bool, and
 * EndRepairInteraction clears the interacting flag and raises OnRepairInteractionDone.
 */
using UnityEngine;
using System;
using com.garrarel.dinotrux.character.interaction;
using com.garrarel.dinotrux.ai;

public class RepairInteraction : BaseInteraction {
	
	bool m_IsInteracting;
	
	/// <summary>
	/// Captured at trigger time and used by SetRepairProgression; null until the first successful
	/// trigger.
	/// </summary>
	TNeeds m_RepairNeed;
	float m_CurRepairValue;
	float m_WantedRepairValue;
	
	//----------------------------------------
	public System.Action OnRepairInteractionDone = delegate(){};
	//----------------------------------------
	

	//----------------------------------------
	protected override void RegisterInputEvent () {
		
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		
	}
	
	//----------------------------------------
	TInteractionRepair GetInteractionRepairInfo () {
		return m_InteractionBaseInfo as TInteractionRepair;
	}
	
	//----------------------------------------
	public void TriggerRepairInteraction () {
		if (!m_Actor.IsInteracting) {
			
			m_IsInteracting = true;
			
			m_Animator.SetBool(GetInteractionRepairInfo().repairTriggerName, true);
			
			m_RepairNeed = CharacterStateManager.Instance.GetCharacterNeed(m_Actor.CharacterName, ENeedType.REPAIR);
			if (m_RepairNeed != null) {
				m_CurRepairValue = m_RepairNeed.currentValue;
				// Example: current 80, fix per repair 30, min 0 gives a target of 50; current 20
				// gives 0.
				m_WantedRepairValue = Mathf.Max(m_RepairNeed.minValue, m_RepairNeed.currentValue - TGlobalConfigHelper.GetFixDonePerRepair()); 
			}
			
			// Dispatch the interaction start event
			OnInteractionStart();
		}
	}
	
	//----------------------------------------
	public void TriggerRepairEndInteraction () {
		m_Animator.SetBool(GetInteractionRepairInfo().repairTriggerName, false);
	}

	//----------------------------------------
	public void EndRepairInteraction () {
		m_IsInteracting = false;
		
		OnRepairInteractionDone();
	}
	
	//----------------------------------------
	public void SetRepairProgression(float aPercentage) {
		// Without a captured need, for example before any trigger, progression changes nothing.
		if (m_RepairNeed != null) {
			// Mathf.Lerp clamps the percentage to 0..1, and the cast truncates. Example: from 80
			// to 50 at 0.5 gives 65; at 0.55, 63.5 becomes 63.
			int updatedValue = (int)Mathf.Lerp(m_CurRepairValue, m_WantedRepairValue, aPercentage);
			CharacterStateManager.Instance.SetNeedValue(m_RepairNeed, updatedValue);
		}
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return m_IsInteracting;
	}
}
