/*
 * Plays a UI effect that follows an ore's world position on screen. Play starts the scale tween
 * and pins the effect to the ore. OnScaleAnimDone then starts a rise of up to MOVE_PIXEL above the
 * ore and triggers the FadeOut tween partway through. OnFadeOutEnd resets the state and hands the
 * object back through OnFXDone.
 */
using System;
using UnityEngine;
using System.Collections;
using BelmeZa;

public class OreCollectedFX : MonoBehaviour {
	private const float MOVE_PIXEL = 180f;

	public Action<GameObject> OnFXDone = (a) => {};

	private bool m_Playing = false;
	private bool m_Moving = false;
	private bool m_StartAlpha = false;
	private IEnumerator m_EaseFunction;
	private Vector3 m_OrePosition;
	private UIRoot m_UIRoot;

	public void Play(Vector3 aOrePosition){
		m_UIRoot = this.GetComponentInParent<UIRoot>();
		m_OrePosition = aOrePosition;
		this.GetComponent<AllalorTween>().StopAll();
		this.GetComponent<AllalorTween>().Play();
		m_Playing = true;
	}

	public void OnScaleAnimDone(){
		// Eases from zero to one; only the x part is used, as the rise fraction.
		m_EaseFunction = Interpolate.NewEase(Interpolate.Ease(Interpolate.EaseType.Linear), Vector3.zero, Vector3.one, 1f);
		m_Moving = true;
	}

	void Update () {
		if(m_Playing){
			if(m_Moving){
				Vector3 tn;
				// The screen position is recomputed each frame, so the effect keeps tracking the
				// ore while the camera moves.
				if(m_EaseFunction.MoveNext()){
					float tx = ((Vector3)m_EaseFunction.Current).x;
					tn = new Vector3(0, MOVE_PIXEL * tx, 0);
					
					//Start Fading
					if(tx > 0.75f && !m_StartAlpha){
						this.GetComponent<AllalorTween>().StopAll();
						this.GetComponent<AllalorTween>().Play("FadeOut");
						m_StartAlpha = true;
					}

				}else{
					// When the ease has finished, the last value is kept, so the effect holds at
					// its top offset.
					tn = new Vector3(0, MOVE_PIXEL * ((Vector3)m_EaseFunction.Current).x, 0);
				}				

				Vector3 tp = UIScreenPosition.GetScreenPosition(m_UIRoot, m_OrePosition);
				this.transform.localPosition = tp + tn;
			}else{
				//Just stick to the ore's position
				Vector3 tp = UIScreenPosition.GetScreenPosition(m_UIRoot, m_OrePosition);
				this.transform.localPosition = tp;
			}
		}
	}

	public void OnFadeOutEnd(){
		//Execute Place holder action
		m_Playing = false;
		m_Moving = false;
		m_StartAlpha = false;
		OnFXDone(this.gameObject);
	}
}
