/*
 * Starts a hold once a press stays on the collider for TapOrGrabDelay. The hold plays two sounds,
 * raises the hold bool, counts a body-part interaction and optionally forces rotation on the
 * actor's TrackRotator children. Releasing, or dragging off the collider, ends it. Input events
 * only set m_Pressed, while Update owns the timer and decides when to start or stop.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.character.interaction;

public class TouchHoldInteraction : BaseInteraction {
	/// <summary>
	/// Set by press events and by dragging over or off the collider.
	/// </summary>
	bool m_Pressed;
	/// <summary>
	/// Grows while pressed until it reaches the threshold and then stays there; reset to zero after
	/// release.
	/// </summary>
	float m_HoldInputDelayTimer;
	protected bool m_IsInteracting;
	/// <summary>
	/// Filled lazily on the first rotation call.
	/// </summary>
	TrackRotator[] m_TrackRotators;
		
	//----------------------------------------
	protected override void OnDisable () {
		base.OnDisable();
		// Only the interacting flag is cleared; the press flag and timer are left as they were.
		m_IsInteracting = false;
	}	
	
	//----------------------------------------
	protected override void RegisterInputEvent () {
		m_InputListener.onPress += OnPressInteraction;
		m_InputListener.onDragOut += OnDragOutInteraction;
		m_InputListener.onDragOver += OnDragOverInteraction;
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		m_InputListener.onPress -= OnPressInteraction;
		m_InputListener.onDragOut -= OnDragOutInteraction;
		m_InputListener.onDragOver -= OnDragOverInteraction;
	}
	
	//----------------------------------------
	void OnDragOutInteraction (GameObject aGO, GameObject aDraggedGO) {
		// Compares the dragged object with the collider, so dragging off the collider counts as a
		// release.
		if (aDraggedGO == m_ColliderToInteractWith.gameObject && m_Pressed) {			
			m_Pressed = false;
		}
	}
	
	//----------------------------------------
	void OnDragOverInteraction (GameObject aGO, GameObject aDraggedGO) {
		if (aDraggedGO == m_ColliderToInteractWith.gameObject && !m_Pressed) {			
			m_Pressed = true;
		}
	}
	
	//----------------------------------------
	void OnPressInteraction (GameObject aGO, bool aPressed) {
		if (aGO != m_ColliderToInteractWith.gameObject) {
			return;
		}
		m_Pressed = aPressed;
	}
	
	//----------------------------------------
	protected virtual void Update () {
		if (m_Pressed) {
			// Example: delay 0.3 with 0.1 s frames reaches 0.3 on the third frame and starts the
			// hold. The timer then stops growing, so the hold starts once per press.
			if (m_HoldInputDelayTimer < TGlobalConfigHelper.GetTapOrGrabDelay()) {
				m_HoldInputDelayTimer += Time.deltaTime;
				if (m_HoldInputDelayTimer >= TGlobalConfigHelper.GetTapOrGrabDelay()) {
					OnStartHoldInteraction();
				}
			}
		}
		else if (m_HoldInputDelayTimer != 0.0f) {
			// A stop happens only when the hold threshold was reached; a short press just resets
			// the timer. It runs even if the start was skipped because the actor was busy.
			if (m_HoldInputDelayTimer >= TGlobalConfigHelper.GetTapOrGrabDelay()) {
				OnStopHoldInteraction();
			}
			m_HoldInputDelayTimer = 0.0f;
		}
						
	}	
	
	//----------------------------------------
	TInteractionTouchHoldInfo GetInteractionHoldInfo () {
		return m_InteractionBaseInfo as TInteractionTouchHoldInfo;
	}
	
	//----------------------------------------
	protected virtual void OnStartHoldInteraction () {
		// While the actor is busy, no sound, flag or rotation happens.
		if (!m_Actor.IsInteracting) {
			MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK.ToString(), 1.0f, 0.0f, 0.0f);			
			MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.TY_HYDRAULIC_SFX_SHORTER_PLACEHOLDER.ToString(), 1.0f, 0.0f, 0.0f);			
			
			m_IsInteracting = true;
			
			// Dispatch the interaction start event
			OnInteractionStart();
			
			m_Animator.SetBool(GetInteractionHoldInfo().touchHoldBoolName, true);
			CharacterProfiles.Instance.IncreaseCharacterBodyPartInteractionCount(m_Actor.CharacterName, ((EBodyPartType)m_InteractionBaseInfo.bodyPartType).ToString(), 1);
			
			CheckForLegRotations(true);			
		}
	}
	
	//----------------------------------------
	protected virtual void OnStopHoldInteraction () {
		m_Animator.SetBool(GetInteractionHoldInfo().touchHoldBoolName, false);

		m_IsInteracting = false;
		CheckForLegRotations(false);
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return (m_IsInteracting);
	}


	//----------------------------------------
	void CheckForLegRotations (bool aApplyRotation) {
		TInteractionTouchHoldInfo tempTouchInfo = GetInteractionHoldInfo();
		// With the config flag off, neither the apply nor the stop branch runs.
		if (!tempTouchInfo.rotateLegsOnHold) {
			return;
		}
		
		// Cached on first use, so children added later are not included.
		if (m_TrackRotators == null) {
			m_TrackRotators = m_Actor.GetComponentsInChildren<TrackRotator>();
		}
		
		foreach (TrackRotator tempTrackRotator in m_TrackRotators) {
			if (aApplyRotation) {
				// Each rotator gets TapOrGrabDelay and the configured speed on start, and
				// TapOrGrabDelay on stop.
				tempTrackRotator.ApplyForcedRotation(TGlobalConfigHelper.GetTapOrGrabDelay(), tempTouchInfo.legsRotationSpeedOnHold);
			}
			else {
				tempTrackRotator.StopForcedRotation(TGlobalConfigHelper.GetTapOrGrabDelay());
			}
		}
	}
}
