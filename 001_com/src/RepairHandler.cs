/*
 * Keeps a character's broken look and broken-idle sound in step with its repair need. It is
 * initialised either with a NeedSystem, whose need list is searched directly, or with a character
 * name, whose need is read from CharacterStateManager; each frame the repair ratio goes to the
 * ActorBundleLoader and the idle sound is started or stopped.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.ai;

public class RepairHandler : MonoBehaviour {

	private const string BROKEN_IDLE_SFX_NAME_TEMPLATE = "SFX_Dinotrux_{0}_IdleBroken";

	private NeedSystem m_NeedSystem;
	private ActorBundleLoader m_ActorLoader;
	private string m_CharUniqueName;

	private string m_BrokenIdleSFXName;

	// -------------------------------------------------------------------

	public void Init(NeedSystem aNeedSys, ActorBundleLoader aLoader) {
		m_NeedSystem = aNeedSys;
		m_ActorLoader = aLoader;
		m_CharUniqueName = null;

		// The sound name is the template filled with the character's unique name, e.g. Foo gives
		// SFX_Dinotrux_Foo_IdleBroken.
		m_BrokenIdleSFXName = string.Format( BROKEN_IDLE_SFX_NAME_TEMPLATE,
				m_NeedSystem.CharacterUniqueName);
		Debug.Log("Broken idle SFX name : " + m_BrokenIdleSFXName);
	}

	public void Init(string aCharUniqueName, ActorBundleLoader aLoader) {
		m_CharUniqueName = aCharUniqueName;
		m_ActorLoader = aLoader;
		m_NeedSystem = null;

		m_BrokenIdleSFXName = string.Format( BROKEN_IDLE_SFX_NAME_TEMPLATE,
				aCharUniqueName);
		Debug.Log("Broken idle SFX name : " + m_BrokenIdleSFXName);
	}
	
	// -------------------------------------------------------------------

	private void OnDisable() {
		StopBrokenIdleSFX();
	}

	private void Update() {
		if (m_ActorLoader == null) {
			return;
		}

		TNeeds lRepairNeed = null;
		
		if (m_NeedSystem == null) {
			if (!MonoSingleton<CharacterStateManager>.IsInstantiated) {
				return;
			}
			
			lRepairNeed = MonoSingleton<CharacterStateManager>.Instance.GetCharacterNeed(m_CharUniqueName, ENeedType.REPAIR);
		}
		else {
			lRepairNeed = m_NeedSystem.NeedsList.Find(x => x.need == (int) ENeedType.REPAIR);
		}

		if (lRepairNeed != null) {
			// The ratio is current over max, e.g. 30 of 120 gives 0.25.
			float lReapirRatio = (float)lRepairNeed.currentValue / lRepairNeed.maxValue;
			m_ActorLoader.SetRepairPercent(lReapirRatio);
		}

		CheckForBrokenIdleSFX();
	}

	private void CheckForBrokenIdleSFX() {
		bool isIdleState = m_ActorLoader.CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle");

		// The sound plays only while the base layer is in Idle and the repair percent is above
		// zero; any other case stops it.
		if (isIdleState && m_ActorLoader.GetRepairPercent() > 0.0f) {
			PlayBrokenIdleSFX();
		}
		else {
			StopBrokenIdleSFX();
		}
	}

	private void PlayBrokenIdleSFX() {
		// Also requires a valid ID that is not already playing, so calling this every frame starts
		// the sound once rather than each frame.
		if (!string.IsNullOrEmpty(m_BrokenIdleSFXName) && AudioController.IsValidAudioID(m_BrokenIdleSFXName) && !AudioController.IsPlaying(m_BrokenIdleSFXName)) {
			MonoSingleton<AudioManager>.Instance.PlaySound(m_BrokenIdleSFXName, 1f, 0f, 0f);
		}
	}

	private void StopBrokenIdleSFX() {
		if (!string.IsNullOrEmpty(m_BrokenIdleSFXName) && AudioController.IsPlaying(m_BrokenIdleSFXName)) {
			AudioController.Stop(m_BrokenIdleSFXName);
		}
	}
}
