/*
 * Listens to the microphone for a limited time. StartMicInteraction raises the interaction bool,
 * starts recording and starts a countdown. Each Update compares the mean volume against a
 * threshold: going above it sets the positive-reaction bool and stops, while running out of time
 * stops without it. StopMicInteraction lowers the bool, stops recording and raises
 * OnMicInteractionDone. The AudioSource and MicHandler are added on enable and destroyed with this
 * component.
 */
using UnityEngine;
using System;
using com.garrarel.dinotrux.character.interaction;

public class MicrophoneInteraction : BaseInteraction {

	float m_CurTimer;
	bool m_IsInteracting;
	
	AudioSource m_Audio;
	MicHandler m_Mic;
	
	//----------------------------------------
	public Action OnMicInteractionDone = delegate() {};
	//----------------------------------------
	
	
	//----------------------------------------
	protected override void RegisterInputEvent () {
		
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent () {
		
	}
	
	//----------------------------------------	
	protected override void OnEnable () {
		// The null checks keep repeated enable cycles from adding duplicate components. The source
		// is added muted.
		if (m_Audio == null) {
			m_Audio = gameObject.AddComponent<AudioSource>();
			m_Audio.mute = true;
		}
		if (m_Mic == null) {
			m_Mic = gameObject.AddComponent<MicHandler>();
		}
	}
	
	//----------------------------------------
    protected override void OnDestroy () {
		if (m_Audio != null) {
			Destroy(m_Audio);
		}
		if (m_Mic != null) {
			Destroy(m_Mic);
		}
		m_Audio = null;
		m_Mic = null;
    }
	
	//----------------------------------------
	TInteractionMicInfo GetInteractionMicInfo () {
		return m_InteractionBaseInfo as TInteractionMicInfo;
	}
	
	//----------------------------------------
	public void StartMicInteraction () {
		if (!m_Actor.IsInteracting) {
			// Clears the positive reaction left over from a previous run before the new one
			// starts.
			m_Animator.SetBool(GetInteractionMicInfo().micPositiveReactionBoolName, false);
			m_Animator.SetBool(GetInteractionMicInfo().micInteractionBoolName, true);
			
			m_CurTimer = GetInteractionMicInfo().micInteractionMaxDuration;
			m_IsInteracting = true;
			// The recording length is rounded up to whole seconds, for example 4.5 to 5, so it
			// covers the whole countdown.
			m_Mic.Rec(true, Mathf.CeilToInt(GetInteractionMicInfo().micInteractionMaxDuration));
		}
	}
	
	//----------------------------------------
	public void StopMicInteraction () {
		m_Animator.SetBool(GetInteractionMicInfo().micInteractionBoolName, false);
		
		m_IsInteracting = false;	
		m_Mic.Rec(false, 20);
		
		// Dispatch the interaction end event
		OnMicInteractionDone();
	}

	//----------------------------------------
	void Update () {
		// The volume check and the countdown run only while the interaction is active.
		if (m_IsInteracting) {
			CheckForMicInput();
			
			// Update timer 
			m_CurTimer -= Time.deltaTime;
			if (m_CurTimer <= 0.0f) {
				StopMicInteraction();
			}
		}
	}
	
	//----------------------------------------
	void CheckForMicInput () {
		// The comparison is strict, so a volume exactly at the threshold does not count.
		if (m_Mic.MeanVolume() > GetInteractionMicInfo().micThreshold) {
			m_Animator.SetBool(GetInteractionMicInfo().micPositiveReactionBoolName, true);
			StopMicInteraction();
		}
	}
	
	//----------------------------------------
	public override bool IsInteracting () {
		return m_IsInteracting;
	}
}
