/*
 * Turns a press and drag on one collider into an animator blend. A press starts a looping tick
 * sound, zeroes the drag float and raises the drag bool. Dragging maps how far the touch has moved
 * since the press to a 0..1 value, and release stops the sound and lowers the bool. Each listener
 * callback passes an event on only when it concerns the configured collider, then forwards it to a
 * protected virtual hook that subclasses can override. m_IsInteracting is shared by the press
 * hooks and Update: while it is false and the config asks for it, Update decays the float back to
 * zero.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.character.interaction;

public class DragInteraction : BaseInteraction {
	
	/// <summary>
	/// Set by OnStartPress and cleared by OnStopPress. IsInteracting reports it, and it gates the
	/// blend back to zero in Update.
	/// </summary>
	bool m_IsInteracting;
	
	//----------------------------------------
	protected override void RegisterInputEvent() {
		// Every handler added here must be removed again in UnRegisterInputEvent, so the two lists
		// have to stay in step.
		m_InputListener.onPress += OnPressInteraction;
		m_InputListener.onDragStart += OnDragStartInteraction;
		m_InputListener.onDragOver += OnDragOverInteraction;
		m_InputListener.onDrag += OnDragInteraction;
		m_InputListener.onDragOut += OnDragOutInteraction;
		m_InputListener.onDragEnd += OnDragEndInteraction;
	}
	
	//----------------------------------------
	protected override void UnRegisterInputEvent() {
		// Stops the looping tick in case a press is still held when input is unregistered. The
		// manager is asked only when an instance already exists.
		if (MonoSingleton<AudioManager>.IsInstantiated) {
			MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString());			
		}
		m_InputListener.onPress -= OnPressInteraction;
		m_InputListener.onDragStart -= OnDragStartInteraction;
		m_InputListener.onDragOver -= OnDragOverInteraction;
		m_InputListener.onDrag -= OnDragInteraction;
		m_InputListener.onDragOut -= OnDragOutInteraction;
		m_InputListener.onDragEnd -= OnDragEndInteraction;
	}	
	
	//----------------------------------------	
	void OnPressInteraction (GameObject aGO, bool aState) {
		// Only presses on the configured collider reach the hooks; aState is true on press down
		// and false on release.
		if (aGO == m_ColliderToInteractWith.gameObject) {
			if (aState) {
				OnStartPress();
			}
			else {
				OnStopPress();
			}
		}
	}
	
	//----------------------------------------
	void OnDragStartInteraction (GameObject aGO) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnStartDragInteraction();
		}
	}
	
	//----------------------------------------
	void OnDragOverInteraction (GameObject aGO, GameObject aDraggedObject) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnDragOverInteraction(aDraggedObject);
		}
	}
	
	//----------------------------------------
	void OnDragInteraction (GameObject aGO, Vector2 aDelta) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnDragInteraction(aDelta);
		}
	}
	
	//----------------------------------------
	void OnDragOutInteraction (GameObject aGO, GameObject aDraggedObject) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnDragOutInteraction(aDraggedObject);
		}
	}
	
	//----------------------------------------
	void OnDragEndInteraction (GameObject aGO) {
		if (aGO == m_ColliderToInteractWith.gameObject) {
			OnStopDragInteraction();
		}	
	}
	
	//----------------------------------------
	TInteractionDragInfo GetInteractionDragInfo() {
		// Returns null when the base info is of another type, and every caller dereferences the
		// result, so the configured info must be a TInteractionDragInfo.
		return m_InteractionBaseInfo as TInteractionDragInfo;
	}
	
	//----------------------------------------
	protected virtual void OnStartPress() {
		// While the actor is busy, nothing starts and m_IsInteracting stays false. The later
		// release still runs OnStopPress.
		if (!m_Actor.IsInteracting) {
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString(), 1.0f, 0.0f, 0.0f);
				
			m_IsInteracting = true;
			
			// Dispatch the interaction start event
			OnInteractionStart();
			
			// The float is zeroed before the bool is raised, so every drag starts from a zero
			// blend even if Update had not finished decaying it.
			m_Animator.SetFloat(GetInteractionDragInfo().dragFloatName, 0.0f);
			m_Animator.SetBool(GetInteractionDragInfo().dragBoolName, true);
			
		}
	}
	
	//----------------------------------------
    protected virtual void OnStartDragInteraction () {
		
	}
		
	//----------------------------------------
	protected virtual void OnDragOverInteraction (GameObject aDraggedObject) {
		
	}	

	//----------------------------------------
	protected virtual void OnDragInteraction (Vector2 aDelta) {
		float dragValue;
		if (GetInteractionDragInfo().isVerticalDrag) {
			// totalDelta is the displacement since the touch began, so the value is absolute, not
			// per frame. Example: height 1000, totalDelta.y -300, dragRatio 0.5 gives 0.3 / 0.5 =
			// 0.6. An upward drag gives a negative value, which is clamped to 0.
			float tempDragRatio = -UICamera.currentTouch.totalDelta.y / Screen.height;
			
			dragValue = Mathf.Clamp01( tempDragRatio / GetInteractionDragInfo().dragRatio );
		}
		else {
			float tempDragRatio = -UICamera.currentTouch.totalDelta.x / Screen.width;
		
			dragValue = Mathf.Clamp01( tempDragRatio / GetInteractionDragInfo().dragRatio );
		}
		// The sound plays only when the value actually changes, so a still finger or a drag held
		// past the clamp limit stays silent.
		if(dragValue != m_Animator.GetFloat(GetInteractionDragInfo().dragFloatName)) {			
			PlayDragSFX();
		}
		
		m_Animator.SetFloat(GetInteractionDragInfo().dragFloatName, dragValue);
	}
	
	//----------------------------------------
	protected virtual void OnDragOutInteraction (GameObject aDraggedObject) {
		
	}
	
	//----------------------------------------
	protected virtual void OnStopDragInteraction () {
				
	}	
	
	//----------------------------------------
	protected virtual void OnStopPress() {
		// Runs on every release on the collider, even when OnStartPress did nothing because the
		// actor was busy.
		MonoSingleton<AudioManager>.Instance.StopSound(ESoundFX.LOOPING_METAL_TICK_LOOP.ToString());
													
		// Preparing for a blend back to 0 at interaction end
		m_Animator.SetBool(GetInteractionDragInfo().dragBoolName, false);

		// Clearing the flag lets Update start blending the float back.
		m_IsInteracting = false;
	}
	
    //----------------------------------------
    protected void Update () {
		// No drag is running, blend back the coef to 0
		if (!m_IsInteracting && GetInteractionDragInfo().blendBackToZeroAtEnd) {
			// Example: curCoef 0.8, speed 2, deltaTime 0.1 gives 0.6, reaching zero after 0.4 s.
			// The clamp keeps it from going negative.
			float curCoef = m_Animator.GetFloat(GetInteractionDragInfo().dragFloatName);
			
			if (curCoef > 0.0f) {
				curCoef -= (Time.deltaTime * GetInteractionDragInfo().blendBackToZeroSpeed);
				curCoef = Mathf.Clamp01(curCoef);
				m_Animator.SetFloat(GetInteractionDragInfo().dragFloatName, curCoef);
			}
		}		
    }
	
	//----------------------------------------
	public override bool IsInteracting() {
		return m_IsInteracting;
	}	

	//----------------------------------------
	void PlayDragSFX () {
		string tempAudioToPlay = GetInteractionDragInfo().onDragSFXName;
		// Plays only for a non-empty, valid ID that is not already playing, so successive drag
		// frames do not stack the clip.
		if (!string.IsNullOrEmpty(tempAudioToPlay) && AudioController.IsValidAudioID(tempAudioToPlay) && !AudioController.IsPlaying(tempAudioToPlay)) {
			MonoSingleton<AudioManager>.Instance.PlaySound(tempAudioToPlay, 1.0f, 0.0f, 0.0f);
		}
	}
}
