/*
 * Tells a short tap from a long hold. A press released before TapOrGrabDelay rotates the character
 * to its next angle, while a longer hold cancels the tap. The interacting flag follows the
 * rotator's start and end events. Init must be called with a rotator before Update does anything.
 */
using UnityEngine;

public class TapToRotateInteraction : BaseInteraction {
	
	bool m_IsInteracting;
	CharacterRotator m_Rotator;
	
	bool m_Pressed;
	float m_PressedTimer = 0.0f;
	
	//----------------------------------------
	public void Init (CharacterRotator aRotator) {
		m_Rotator = aRotator;
		// These subscriptions keep m_IsInteracting in step with the rotation.
		m_Rotator.OnRotationStart += OnRotationStart;
		m_Rotator.OnRotationEnd += OnRotationEnd;
	}
	
	//----------------------------------------
	protected override void RegisterInputEvent () {
		m_InputListener.onPress += OnPressInteraction;	
	}

	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		m_InputListener.onPress -= OnPressInteraction;
	}

	//----------------------------------------
	void OnPressInteraction (GameObject aGO, bool aPressed) {
		// New presses are ignored while the actor is busy; a release always clears the flag.
		if (aPressed) {
			if (!m_Actor.IsInteracting) {
				m_Pressed = true;
			}
		}
		else {
			m_Pressed = false;
		}
	}
	
	//----------------------------------------
	void Update () {
		if (!m_Init || m_Rotator == null) {
			return;
		}
		
		if (m_Pressed) {
			m_PressedTimer += Time.deltaTime;
			// Reaching the threshold makes this a hold: the timer and press flag are cleared, so
			// the later release does nothing.
			if (m_PressedTimer >= TGlobalConfigHelper.GetTapOrGrabDelay()) {
				m_PressedTimer = 0.0f;
				m_Pressed = false;
			}
		}
		else if (m_PressedTimer > 0f && m_PressedTimer < TGlobalConfigHelper.GetTapOrGrabDelay()) {
			m_PressedTimer = 0.0f;
			m_Rotator.RotateToNextAngle();
		}
	}
	
	//----------------------------------------
	void OnRotationStart () {
		m_IsInteracting = true;
	}
	
	//----------------------------------------
	void OnRotationEnd () {
		m_IsInteracting = false;
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return m_IsInteracting;
	}
}
