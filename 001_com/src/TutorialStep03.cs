using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;
using com.garrarel.dinotrux.content;

/// <summary>
/// Garage interior step: waits for Tyrux to load, allows only the head interaction, and repeats
/// hints until the player touches it.
/// </summary>
public class TutorialStep03 : TutorialStep
{
	/// <summary>
	/// Tutorial first loop.
	/// </summary>
	public EVoiceOver m_VoiceOver1;

	/// <summary>
	/// Tutorial second loop and beyond.
	/// </summary>
	public EVoiceOver m_VoiceOver2;

	private UIButton m_BackButton;
	private UIButton m_RotateButton;
	private UIButton m_ExteriorButton;
	private UIButton m_MicButton;
	private TutorialButton m_BackgroundMicButton;
	private UIButton m_RepairButton;
	private UIButton m_WashButton;
	private UIButton m_FeedButton;
	private StatusDisplay m_StatusDisplay;
	private GarageInteriorLevelController m_GarageInteriorLevelController;
	private BaseInteraction m_Interaction;
	private TutorialAnchor m_RevvitAnchor;
	private ActorLogic m_Tyrux;
	private bool m_InteractionStart;

	/// <summary>
	/// Random dialog if present.
	/// </summary>
	public List<EVoiceOver> m_RandomVoiceOver = new List<EVoiceOver>();

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialStep03"/> class.
	/// </summary>
	public TutorialStep03()
	{
		
	}
	
	/// <summary>
	/// Determines whether this instance can start.
	/// </summary>
	/// <returns><c>true</c> if this instance can start; otherwise, <c>false</c>.</returns>
	public override bool CanStart()
	{
		return (TutoManager.GetScreen(ETutorialScreenId.GARAGE_INTERIOR_INTERACTION) != null);
	}
	
	/// <summary>
	/// Starts the step.
	/// </summary>
	public override void StartStep()
	{
		base.StartStep();
		m_InteractionStart = false;
		// Tells the manager to keep the status display hidden. StopStep clears this flag.
		MonoSingleton<TutorialManager>.Instance.m_HideStatusDisplay = true;

		// Collect all interaction button
		m_BackButton = GetButton(ETutorialButtonId.INTERIOR_BACK);
		m_RotateButton = GetButton(ETutorialButtonId.INTERIOR_ROTATE);
		m_ExteriorButton = GetButton(ETutorialButtonId.INTERIOR_GO_TO_EXTERIOR);
		m_MicButton = GetButton(ETutorialButtonId.INTERIOR_MIC);
		// The background mic is a TutorialButton fetched from TutoManager, not a UIButton, so it
		// is hidden on its own in DoStep.
		m_BackgroundMicButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_BACKGROUND_MIC);
		m_RepairButton = GetButton(ETutorialButtonId.INTERIOR_REPAIR);
		m_WashButton = GetButton(ETutorialButtonId.INTERIOR_WASH);
		m_FeedButton = GetButton(ETutorialButtonId.INTERIOR_FEED);

		m_RevvitAnchor = TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR);
		m_GarageInteriorLevelController = MonoSingleton<GarageInteriorLevelController>.Instance;
		// Null if m_DinoLoader is not set, and DoStep would then fail on the load check.
		m_Tyrux = m_GarageInteriorLevelController.m_DinoLoader;
		StartCoroutine(DoStep());
	}

	/// <summary>
	/// Steps the coroutine.
	/// </summary>
	/// <returns>The step coroutine.</returns>
	private IEnumerator DoStep()
	{
		m_BackgroundMicButton.gameObject.SetActive(false);

		DeactivateAllButton();
		// Runs every frame for the whole step, because something else turns these two buttons back
		// on.
		StartCoroutine("ForceRepairAndExteriorButtonDeactivation");
		StartCoroutine("ForceStatusDisplayHide");

		while (!m_Tyrux.IsActorLoaded)
		{
			yield return null;
		}
		// All interactions are turned off first and then only the head interaction is turned back
		// on, so touching another part cannot end the step.
		m_Tyrux.DisableInteractions();
		m_Tyrux.EnableInteraction(TTutorialConfigHelper.GetTyruxHeadInteractionTemplate());
		yield return new WaitForSeconds(3.0f);
		TutoManager.SetRevvitAnchor(m_RevvitAnchor.gameObject);
		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		m_Interaction = m_Tyrux.GetInteraction(TTutorialConfigHelper.GetTyruxHeadInteractionTemplate());
		var lPartGlow = m_Tyrux.GetComponentInChildren<SelectionPartGlow>();
		lPartGlow.StartGlow(ESelectionPartConfigType.NORMAL_PART_GLOW, EBodyPartType.HEAD);
		// Subscribed only after the voice line, so the step cannot finish while the first hint is
		// still playing.
		m_Interaction.OnInteractionStart += OnInteractionStart;
		StartCoroutine("WaitInteractionAndRepeat");
		while (!m_InteractionStart)
		{
			yield return null;
		}

		StopCoroutine("WaitInteractionAndRepeat");
		TutoManager.StopCurrentVo();
		TutoManager.HideGlow();
		yield return new WaitForSeconds(2.3f);
		m_Tyrux.EnableInteractions();
		// The other interactions come back, but InteractStarter stays off until a later step.
		m_Tyrux.InteractStarter.enabled = false;
		yield return TutoManager.RevvitSay(m_VoiceOver2.ToString());
		yield return new WaitForSeconds(1.0f);

		StepDone();
		
		yield return null;
	}

	/// <summary>
	/// Waits the interaction and repeat dialog.
	/// </summary>
	/// <returns>The dialog coroutine.</returns>
	private IEnumerator WaitInteractionAndRepeat()
	{
		while (!m_InteractionStart)
		{
			// The 9 second wait comes before each hint, so the first repeat never overlaps the
			// line just spoken.
			yield return new WaitForSeconds(9.0f);
			if (m_RandomVoiceOver.Count > 0)
			{
				// An int overload of Random.Range excludes the maximum, so the index covers 0 to
				// Count - 1.
				yield return TutoManager.RevvitSay(m_RandomVoiceOver[UnityEngine.Random.Range(0, m_RandomVoiceOver.Count)].ToString());
			}

			else
			{
				yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
			}
		}
	}
	
	/// <summary>
	/// Raises the interaction event.
	/// </summary>
	private void OnInteractionStart ()
	{
		m_Interaction.OnInteractionStart -= OnInteractionStart;
		var lPartGlow = m_Tyrux.GetComponentInChildren<SelectionPartGlow>();
		lPartGlow.m_GlowingActive = false;
		m_InteractionStart = true;
	}
	
	/// <summary>
	/// Forces the status display hide.
	/// </summary>
	/// <returns>The status display hide.</returns>
	private IEnumerator ForceStatusDisplayHide()
	{
		// The display may appear after the step starts, so the search runs once a frame until it
		// is found.
		while (m_StatusDisplay == null)
		{
			m_StatusDisplay = (StatusDisplay) FindObjectOfType(typeof(StatusDisplay));
			yield return null;
		}
		m_StatusDisplay.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Forces the repair and exterior button deactivation.
	/// </summary>
	/// <returns>The repair and exterior button deactivation.</returns>
	private IEnumerator ForceRepairAndExteriorButtonDeactivation()
	{
		// Must be forced, otherwise they will inexplicably activate during tutorial
		while (true)
		{
			if (m_RepairButton != null)
			{
				m_RepairButton.gameObject.SetActive(false);
			}

			if (m_ExteriorButton != null)
			{
				m_ExteriorButton.gameObject.SetActive(false);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Deactivates all button.
	/// </summary>
	private void DeactivateAllButton()
	{
		List<UIButton> lButtonList = new List<UIButton>()
		{
			m_BackButton, m_RotateButton, m_ExteriorButton, m_MicButton, m_RepairButton, m_WashButton, m_FeedButton
		};

		foreach (UIButton lButton in lButtonList)
		{
			if (lButton != null)
			{
				lButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Stops the currently running step.
	/// </summary>
	public override void StopStep()
	{
		base.StopStep();

		MonoSingleton<TutorialManager>.Instance.m_HideStatusDisplay = false;
		// Cleared so the next run searches again instead of keeping a reference from a scene that
		// may have unloaded.
		m_StatusDisplay = null;

		if (m_Interaction != null)
			m_Interaction.OnInteractionStart -= OnInteractionStart;

		StopAllCoroutines();
	}

	/// <summary>
	/// Updates the step.
	/// </summary>
	protected override void UpdateStep()
	{
		// No update needed.
	}	
}
