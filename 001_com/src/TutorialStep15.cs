/*
 * A garage-interior step that can start at once and sends the player back out through the back
 * button. It hides the back and mic buttons and disables the exterior, feed, wash and repair
 * buttons and Tyrux's interactions. It then moves Revvit to the Tyrux anchor and plays the line.
 * Afterwards it shows the back button with a glow and hooks its click, and a click ends the step.
 * StopStep removes Revvit and stops this step's coroutines.
 */
using UnityEngine;
using System.Collections;
public class TutorialStep15 : TutorialStep
{
	public EVoiceOver m_VoiceOver1;
	TutorialButton m_BackButton = null;
	UIButton m_ExteriorButton = null;
	UIButton m_MicButton = null;
	TutorialButton m_BackgroundMicButton = null;
	UIButton m_RepairButton = null;
	UIButton m_WashButton = null;
	UIButton m_FeedButton = null;
	GarageInteriorLevelController m_GarageInteriorLevelController = null;
	BaseInteraction m_Interaction = null;
	TutorialAnchor m_RevvitAnchor = null;
	ActorLogic m_Tyrux = null;
    EventDelegate m_BackButtonEvent;
    bool m_BackButtonClick;

	public override bool CanStart()
	{
		return true;
	}

	public override void StartStep()
	{
		base.StartStep();

	    m_BackButtonClick = false;
		m_BackButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_BACK);
		m_ExteriorButton = GetButton(ETutorialButtonId.INTERIOR_GO_TO_EXTERIOR);
		m_MicButton = GetButton(ETutorialButtonId.INTERIOR_MIC);
		m_BackgroundMicButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_BACKGROUND_MIC);
		m_RepairButton = GetButton(ETutorialButtonId.INTERIOR_REPAIR);
		m_WashButton = GetButton(ETutorialButtonId.INTERIOR_WASH);
		m_FeedButton = GetButton(ETutorialButtonId.INTERIOR_FEED);
		m_RevvitAnchor = TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR);
		m_GarageInteriorLevelController = GarageInteriorLevelController.Instance;
		m_Tyrux = m_GarageInteriorLevelController.m_DinoLoader;

		StartCoroutine(DoStep());
	}

	IEnumerator DoStep()
	{
		m_BackButton.gameObject.SetActive(false);
		m_MicButton.gameObject.SetActive(false);
		m_BackgroundMicButton.gameObject.SetActive(false);
		m_ExteriorButton.isEnabled = false;
		m_FeedButton.isEnabled = false;
		m_WashButton.isEnabled = false;
		m_RepairButton.isEnabled = false;
		m_Tyrux.DisableInteractions();

		TutoManager.SetRevvitAnchor(m_RevvitAnchor.gameObject);
		StartCoroutine(ForceDisableExteriorButton());
		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		// The delegate calls OnBackButtonClick by name, so that public method must keep its name.
		m_BackButtonEvent = new EventDelegate(this, "OnBackButtonClick");
		m_BackButton.Button.onClick.Add(m_BackButtonEvent);
		// Shown only after the voice-over ends, so the click can't come earlier.
		m_BackButton.gameObject.SetActive(true);
		m_BackButton.Glow.SetActive(true);
		while (!m_BackButtonClick)
		{
		    yield return null;
		}

		StopCoroutine(ForceDisableExteriorButton());
		StepDone();
		yield return null;
	}

    public void OnBackButtonClick()
    {
        // Removing its own delegate makes the handler fire once.
        m_BackButton.Button.onClick.Remove(m_BackButtonEvent);
        m_BackButtonClick = true;
    }

	IEnumerator ForceDisableExteriorButton()
	{
		while (true)
		{
			m_ExteriorButton.isEnabled = false;
			yield return null;
		}


	}

	public override void StopStep()
	{
		base.StopStep();

		// Revvit is destroyed when this step stops.
		TutoManager.RemoveRevvit();
		StopAllCoroutines();
	}

	protected override void UpdateStep()
	{

	}


}
