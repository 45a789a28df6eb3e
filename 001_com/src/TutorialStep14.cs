/*
 * A garage-interior step that makes the player both wash and repair Tyrux. It fills the dino's
 * wash need and hides the back and mic buttons. Per-frame coroutines keep the exterior, feed, wash
 * and repair buttons disabled. After 3 seconds it moves Revvit to the Tyrux anchor, makes the wash
 * and repair buttons glow, hooks the interaction events and plays the line behind a blocker. Then
 * wash and repair are enabled, the line repeats every 9 seconds while the player is idle, and the
 * step ends once both interactions report done.
 */
using UnityEngine;
using System.Collections;
public class TutorialStep14 : TutorialStep
{
	public EVoiceOver m_VoiceOver1;
	UIButton m_BackButton = null;
	TutorialButton m_ExteriorButton = null;
	TutorialButton m_MicButton = null;
	TutorialButton m_BackgroundMicButton = null;
	TutorialButton m_RepairButton = null;
	TutorialButton m_WashButton = null;
	TutorialButton m_FeedButton = null;
	GarageInteriorLevelController m_GarageInteriorLevelController = null;
	BaseInteraction m_Interaction = null;
	ActorLogic m_Tyrux = null;
	private bool m_WashDone;
	private bool m_RepairDone;

	public override bool CanStart()
	{
		// GetScreen returns null until the interaction screen registers, so the step waits for it.
		return TutoManager.GetScreen(ETutorialScreenId.GARAGE_INTERIOR_INTERACTION) != null;
	}

	public override void StartStep()
	{
		base.StartStep();

		m_WashDone = false;
		m_RepairDone = false;

		m_BackButton = GetButton(ETutorialButtonId.INTERIOR_BACK);
		m_ExteriorButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_GO_TO_EXTERIOR);
		m_MicButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_MIC);
		m_BackgroundMicButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_BACKGROUND_MIC);
		m_RepairButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_REPAIR);
		m_WashButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_WASH);
		m_FeedButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_FEED);

		m_GarageInteriorLevelController = GarageInteriorLevelController.Instance;
		m_Tyrux = m_GarageInteriorLevelController.m_DinoLoader;

		// Cleared again in StopStep.
		TutorialManager.Instance.m_HideStatusDisplay = true;
		StartCoroutine(DoStep());

	}

	IEnumerator DoStep()
	{
		CharacterStateManager.Instance.SetNeedToMaxValue(m_Tyrux.CharacterName, ENeedType.WASH);
		m_BackButton.gameObject.SetActive(false);
		m_MicButton.gameObject.SetActive(false);
		m_BackgroundMicButton.gameObject.SetActive(false);
		m_ExteriorButton.isEnabled = false;
		m_FeedButton.isEnabled = false;
		m_WashButton.isEnabled = false;
		m_RepairButton.isEnabled = false;
		// Started by name so StopCoroutine with the same string can stop them later; the exterior
		// and feed loops run until StopAllCoroutines in StopStep.
		StartCoroutine("ForceDisableExteriorButton");
		StartCoroutine("ForceFeedButtonToDisable");
		StartCoroutine("ForceWashAndRepaireToDisable");
		yield return new WaitForSeconds(3f);

		TutoManager.SetRevvitAnchor(TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR).gameObject);
		TutoManager.GetButton(ETutorialButtonId.INTERIOR_WASH).Glow.SetActive(true);
		TutoManager.GetButton(ETutorialButtonId.INTERIOR_REPAIR).Glow.SetActive(true);

		m_GarageInteriorLevelController.m_DinoLoader.WashInteract.OnInteractionStart += OnDinoWashInteractionStart;
		m_GarageInteriorLevelController.m_DinoLoader.WashInteract.OnWashInteractionDone += OnDinoWashInteractionDone;
		m_GarageInteriorLevelController.m_DinoLoader.RepairInteract.OnRepairInteractionDone += OnDinoRepairInteractionDone;
		m_GarageInteriorLevelController.m_DinoLoader.RepairInteract.OnInteractionStart += OnRepairInteractionStart;
		TutoManager.ShowBlocker(true);
		// The blocker covers input until the voice-over has finished.
		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		StopCoroutine("ForceWashAndRepaireToDisable");
		TutoManager.ShowBlocker(false);
		
		m_WashButton.isEnabled = true;
		m_RepairButton.isEnabled = true;
		StartCoroutine("WaitAndRepeatDialog");
		// Both flags must be set; the order of wash and repair does not matter.
		while (!m_WashDone || !m_RepairDone)
			yield return null;

		StopCoroutine("WaitAndRepeatDialog");
		TutoManager.StopCurrentVo();
		StepDone();
		yield return null;
	}

	private IEnumerator WaitAndRepeatDialog()
	{
		while(true)
		{
			yield return new WaitForSeconds(9f);
			// Yielding on RevvitSay starts the next 9-second wait only after the line ends.
			yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		}
	}

	IEnumerator ForceWashAndRepaireToDisable()
	{
		while (true)
		{
			if (m_RepairButton != null)
				m_RepairButton.isEnabled = false;
			if (m_WashButton != null)
				m_WashButton.isEnabled = false;
			yield return null;
		}
	}

	IEnumerator ForceDisableExteriorButton()
	{
		while (true)
		{
			m_ExteriorButton.isEnabled = false;
			yield return null;
		}
	}

	/// <summary>
	/// Revvit was hidden when the repair started and is shown again here.
	/// </summary>
	private void OnDinoRepairInteractionDone()
	{
		StartCoroutine("WaitAndRepeatDialog");
		TutoManager.ShowRevvit();
		m_RepairDone = true;
	}

	private void OnRepairInteractionStart()
	{
		// Each start handler silences Revvit, stops the repeats, removes its own subscription so
		// it runs once, and turns off its button's glow.
		TutoManager.StopCurrentVo();
		StopCoroutine("WaitAndRepeatDialog");
		m_GarageInteriorLevelController.m_DinoLoader.RepairInteract.OnInteractionStart -= OnRepairInteractionStart;
		TutoManager.GetButton(ETutorialButtonId.INTERIOR_REPAIR).Glow.SetActive(false);
		TutoManager.HideRevvit();
	}

	private void OnDinoWashInteractionStart()
	{
		TutoManager.StopCurrentVo();
		StopCoroutine("WaitAndRepeatDialog");
		m_GarageInteriorLevelController.m_DinoLoader.WashInteract.OnInteractionStart -= OnDinoWashInteractionStart;
		TutoManager.GetButton(ETutorialButtonId.INTERIOR_WASH).Glow.SetActive(false);
	}

	private void OnDinoWashInteractionDone()
	{
		// The done handlers restart the repeat so the player is prompted toward the remaining
		// interaction.
		StartCoroutine("WaitAndRepeatDialog");
		m_GarageInteriorLevelController.m_DinoLoader.WashInteract.OnWashInteractionDone -= OnDinoWashInteractionDone;
		m_WashDone = true;
	}

	IEnumerator ForceFeedButtonToDisable()
	{
		while (true)
		{
			m_FeedButton.isEnabled = false;
			yield return null;
		}
	}

	public override void StopStep()
	{
		base.StopStep();

		TutorialManager.Instance.m_HideStatusDisplay = false;

		if (m_GarageInteriorLevelController != null)
		{

			// The wash-start, wash-done and repair-start handlers unsubscribe themselves when they
			// fire; repair-done is removed here.
			m_GarageInteriorLevelController.m_DinoLoader.RepairInteract.OnRepairInteractionDone -= OnDinoRepairInteractionDone;

		}

		
		
		// Also ends the per-frame loops that keep buttons disabled.
		StopAllCoroutines();
	}

	protected override void UpdateStep()
	{

	}


}
