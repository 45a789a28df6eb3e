/*
 * Relays animation events to subscribers and plays sounds and camera shakes. Each public method
 * takes one string argument and either invokes one of the delegate fields or calls the audio,
 * voice-over or camera systems directly.
 */
using allalor.common.patterns;
using allalor.common.utils;
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.camera;

public class AnimEventListener : MonoBehaviour
{
	/// <summary>
	/// Delegates start empty, so invoking them needs no null check.
	/// </summary>
	public System.Action<string> AnimationEndEvent = (string a) => {};
	public System.Action<string> AnimationTriggerEvent = (string a) => {};
	public System.Action<string, bool> TriggerCollider = (string a, bool b) => {};
	public System.Action<string> TriggerVfx = (string a) => {};
	public System.Action PlayDizzyVfxEvent = () => {};

	public void AnimationEnd(string aAnim)
	{
		AnimationEndEvent(aAnim);
	}

	public void AnimationTrigger(string aTriggerName)
	{
		AnimationTriggerEvent(aTriggerName);
	}

	public void EnableCollider(string aColliderName)
	{
		TriggerCollider(aColliderName, true);
	}

	public void DisableCollider(string aColliderName)
	{
		TriggerCollider(aColliderName, false);
	}

    public void PlaySoundFX( string aSoundName )
    {
        AudioManager.Instance.PlaySound(aSoundName);
    }

	public void PlaySoundFXUnique(string aSoundName)
	{
		// Skips playback when a sound with that name is already playing, so repeated events do not
		// stack.
		if( !AudioController.IsPlaying(aSoundName) )
		{
			PlaySoundFX( aSoundName );
		}
	}

	public void StopSound(string aSoundName)
	{
		if( AudioController.IsPlaying(aSoundName) )
		{
			AudioController.Stop(aSoundName);
		}
	}

    public void PlaySoundVO( string aVOName )
    {
        VoiceOverPlayer.Instance.PlayVO( aVOName );
    }

    public void PlayVfx( string aVfxName )
    {
		TriggerVfx(aVfxName);
    }

    public void CameraShakeTrigger( string aCameraShakeName )
    {
        Shaker shakeCam = Camera.main.GetComponent<Shaker>();
        // Does nothing when the main camera has no Shaker or when the name matches no shake
        // template.
        if (shakeCam != null)
        {
            TCameraShake camShake = TCameraHelper.GetCameraShakeByName(aCameraShakeName);
            if (camShake != null)
            {
                shakeCam.CustomShake(camShake);
            }
        }
    }

	public void PlayDizzyVfx()
	{
		PlayDizzyVfxEvent();
	}
}
