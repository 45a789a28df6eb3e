/*
 * Measures rubbing. While a drag on the collider moves over it, the drag speed adds to m_RubQty,
 * capped at m_MaxRubQty. Update drains that amount after a short delay, and its ratio to the
 * maximum drives an animator float. Drag start resets the amount, starts the tick loop, raises the
 * rub bool and counts a body-part interaction; drag end stops the loop and lowers the bool.
 * OnDisable resets all of this state.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.character.interaction;

public class RubInteraction : BaseInteraction {
	
	/// <summary>
	/// Accumulated rub amount, kept at or below m_MaxRubQty; it drives the blend.
	/// </summary>
	float m_RubQty = 0.0f;
	/// <summary>
	/// Countdown before draining starts; each rub frame restarts it.
	/// </summary>
	float m_CoolDownDelayTimer = 0.0f;
	
	bool m_IsInteracting;
	/// <summary>
	/// True between drag over and drag out of the collider; rubbing counts only while it is true.
	/// </summary>
	bool m_IsOverObj = false;
	
	public float m_RubSpeed = 1.0f;
	
	public float m_DelayBeforeApplyingCoolDown = 0.2f;
	public float m_CoolDownSpeed = 0.2f;
	
	/// <summary>
	/// Used as the divisor in UpdateRubAnimBlend.
	/// </summary>
	public float m_MaxRubQty = 2.0f;
	
	//----------------------------------------
	protected override void OnDisable () {
		base.OnDisable();
		m_RubQty = 0.0f;
		m_CoolDownDelayTimer = 0.0f;
		
		m_IsInteracting = false;
		m_IsOverObj = false;

		if (MonoSingleton<AudioManager>.IsInstantiated) {
			MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString());			
		}
	}
	
	//----------------------------------------
	protected override void RegisterInputEvent () {
		m_InputListener.onDragStart += OnDragStartInteraction;
		m_InputListener.onDragOver += OnDragOverInteraction;
		m_InputListener.onDragOut += OnDragOutInteraction;
		m_InputListener.onDrag += OnDragInteraction;
		m_InputListener.onDragEnd += OnDragEndInteraction;
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		m_InputListener.onDragStart -= OnDragStartInteraction;
		m_InputListener.onDrag -= OnDragInteraction;
		m_InputListener.onDragOver -= OnDragOverInteraction;
		m_InputListener.onDragOut -= OnDragOutInteraction;
		m_InputListener.onDragEnd -= OnDragEndInteraction;
	}
	
	//----------------------------------------
	void OnDragOverInteraction (GameObject aGO, GameObject aDraggedGO) {
		// This handler compares the dragged object, the second argument, with the collider.
		if (aDraggedGO == m_ColliderToInteractWith.gameObject) {
			m_IsOverObj = true;
		}
	}	
	
	//----------------------------------------
	void OnDragOutInteraction (GameObject aGO, GameObject aDraggedGO) {
		if (aDraggedGO == m_ColliderToInteractWith.gameObject) {
			m_IsOverObj = false;
		}
	}	
	
	//----------------------------------------
	void OnDragInteraction (GameObject aGO, Vector2 aDelta) {
		// A rub needs both the hover flag and the drag being reported on the collider.
		if (m_IsOverObj && aGO == m_ColliderToInteractWith.gameObject) {
			OnRubOver(aDelta);
		}
	}
	
	//----------------------------------------
	void OnDragStartInteraction (GameObject aGO) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnStartRubInteraction();
		}
	}
	
	//----------------------------------------
	void OnDragEndInteraction (GameObject aGO) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnStopRubInteraction();
		}	
	}
	
	//----------------------------------------
	TInteractionRubInfo GetInteractionRubInfo () {
		return m_InteractionBaseInfo as TInteractionRubInfo;
	}

	//----------------------------------------
	protected virtual void OnStartRubInteraction () {
		// While the actor is busy, nothing starts, yet drag end still runs DeactivateInteraction.
		if (!m_Actor.IsInteracting) {
			m_RubQty = 0.0f;
			m_CoolDownDelayTimer = m_DelayBeforeApplyingCoolDown;
			
			UpdateRubAnimBlend();
			ActivateInteraction();
		}
	}
	
	//----------------------------------------
    void Update () {
		// Runs while the amount is non-negative. Once draining pushes it below zero, Update stops
		// until a rub or a new start raises it again; the blend shows 0.
		if (m_RubQty >= 0.0f) {
			m_CoolDownDelayTimer -= Time.deltaTime;
			
			if (m_CoolDownDelayTimer <= 0.0f) {
				// Example: speed 0.2 drains a full amount of 2 in 10 s, after the 0.2 s delay.
				m_RubQty -= (m_CoolDownSpeed * Time.deltaTime);
			}
			
			
			UpdateRubAnimBlend();
		}
    }
    
	//----------------------------------------
	protected virtual void OnRubOver (Vector2 aDelta) {
		// Get current drag speed
		Vector2 dragSpeedInPixel = new Vector2(aDelta.x / Screen.width, aDelta.y / Screen.height);
		// The delta is normalised by screen size and scaled to percent of the screen. Example: on
		// a 1000x500 screen, delta (10, 5) gives (1, 1) with magnitude about 1.414. At speed 1 and
		// deltaTime 0.016, that adds about 0.023.
		dragSpeedInPixel *= 100.0f;
		
		float previousRubQty = m_RubQty;
		m_RubQty += dragSpeedInPixel.magnitude * m_RubSpeed * Time.deltaTime;
		m_RubQty = Mathf.Min(m_RubQty, m_MaxRubQty);
		
		// No sound once the amount sits at the cap, since it no longer grows.
		if (m_RubQty > previousRubQty) {
			PlayRubSFX();
		}
		
		m_CoolDownDelayTimer = m_DelayBeforeApplyingCoolDown;		
	}							
	
	//----------------------------------------
	protected virtual void OnStopRubInteraction () {
		DeactivateInteraction();
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return m_IsInteracting;
	}
	
	//----------------------------------------
	void ActivateInteraction () {
		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString(), 1.0f, 0.0f, 0.0f);		
		
		m_IsInteracting = true;
		
		m_Animator.SetBool(GetInteractionRubInfo().rubBoolName, true);
		
		// The body-part enum name of the info's bodyPartType is used as the counter key.
		CharacterProfiles.Instance.IncreaseCharacterBodyPartInteractionCount(m_Actor.CharacterName, ((EBodyPartType)m_InteractionBaseInfo.bodyPartType).ToString(), 1);
	}
	
	//----------------------------------------
	void DeactivateInteraction () {
		MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString());
				
		m_Animator.SetBool(GetInteractionRubInfo().rubBoolName, false);
		
		m_IsInteracting = false;
	}
	
	//----------------------------------------
	void UpdateRubAnimBlend () {
		// Example: amount 1 with max 2 gives 0.5.
		float rubCoef = Mathf.Clamp01(m_RubQty / m_MaxRubQty);
		m_Animator.SetFloat(GetInteractionRubInfo().rubFloatName, rubCoef);
	}
	
	//----------------------------------------
	void PlayRubSFX () {
		string tempAudioToPlay = GetInteractionRubInfo().onRubSFXName;
		if (!string.IsNullOrEmpty(tempAudioToPlay) && AudioController.IsValidAudioID(tempAudioToPlay) && !AudioController.IsPlaying(tempAudioToPlay)) {
			MonoSingleton<AudioManager>.Instance.PlaySound(tempAudioToPlay, 1.0f, 0.0f, 0.0f);
		}
	}
}
