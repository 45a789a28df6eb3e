using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;
using com.garrarel.dinotrux.content;

/// <summary>
/// Tutorial step05 logic class.
/// </summary>
public class TutorialStep05 : TutorialStep
{
	/// <summary>
	/// Tutorial first loop.
	/// </summary>
	public EVoiceOver m_VoiceOver1;

	/// <summary>
	/// Tutorial second loop.
	/// </summary>
	public EVoiceOver m_VoiceOver2;

	private TutorialButton m_ExteriorButton;
	private GameObject m_ExteriorButtonGlow;
	private EventDelegate m_ExteriorButtonEvent;
	private bool m_ExteriorButtonClick;

	private int mOreCountBefore;

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialStep05"/> class.
	/// </summary>
	public TutorialStep05()
	{
		
	}
	
	/// <summary>
	/// Determines whether this instance can start.
	/// </summary>
	/// <returns><c>true</c> if this instance can start; otherwise, <c>false</c>.</returns>
	public override bool CanStart()
	{
		return true;
	}
	
	/// <summary>
	/// Starts the step.
	/// </summary>
	public override void StartStep()
	{
		base.StartStep();
		mOreCountBefore = MonoSingleton<PlayerProfile>.Instance.GetCurrentOreQuantity();
		// Set to zero for the lesson and restored in StopStep.
		MonoSingleton<PlayerProfile>.Instance.SetOreQuantity(0);

		m_ExteriorButtonClick = false;

		m_ExteriorButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_GO_TO_EXTERIOR);
		m_ExteriorButtonGlow = TutoManager.GetButton(ETutorialButtonId.INTERIOR_GO_TO_EXTERIOR).Glow;

		StartCoroutine(DoStep());
	}

	/// <summary>
	/// Steps the coroutine.
	/// </summary>
	/// <returns>The step coroutine.</returns>
	private IEnumerator DoStep()
	{
		// Empty strings clear the current decor and tool selections.
		BelmeZa.MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorLeft(string.Empty);
		BelmeZa.MonoSingleton<PlayerProfile>.Instance.SetCurrentReptool(string.Empty);

		// Activer le bouton exterior
		ActivateExteriorButton();
		
		// Désactiver le bouton exterior
		StartCoroutine("ForceDisableExteriorButton");

		// Faire parler Tyrux
		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());

		StopCoroutine("ForceDisableExteriorButton");

		// Activer le bouton exterior
		EnableExteriorButton();
		ActivateExteriorButtonGlow();

		// A named EventDelegate; the method name must stay OnExteriorButtonClick.
		m_ExteriorButtonEvent = new EventDelegate(this, "OnExteriorButtonClick");
		if (m_ExteriorButton != null)
		{
			m_ExteriorButton.Button.onClick.Add(m_ExteriorButtonEvent);
		}

		StartCoroutine("WaitAndRepeatDialog");

		// Attendre le clic du bouton Exterior
		while (!m_ExteriorButtonClick)
		{
			yield return null;
		}

		StopCoroutine("WaitAndRepeatDialog");
		// Faire parler Tyrux
		yield return TutoManager.RevvitSay(m_VoiceOver2.ToString());

		StepDone();

		yield return null;
	}

	private IEnumerator WaitAndRepeatDialog()
	{
		while(true)
		{
			yield return new WaitForSeconds(9.0f);
			yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		}
	}

	/// <summary>
	/// Forces the exterior button désactivation.
	/// </summary>
	/// <returns>The exterior button désactivation.</returns>
	private IEnumerator ForceDisableExteriorButton()
	{
		while (true)
		{
			m_ExteriorButton.isEnabled = false;
			yield return null;
		}
	}

	/// <summary>
	/// Raises the exterior button click event.
	/// </summary>
	private void OnExteriorButtonClick ()
	{
		// Removes itself on the first click so a later click does not reach a stopped step.
		m_ExteriorButtonClick = true;
		if (m_ExteriorButton != null)
		{
			m_ExteriorButton.Button.onClick.Remove(m_ExteriorButtonEvent);
		}
	}

	/// <summary>
	/// Disables the exterior button.
	/// </summary>
	private void DisableExteriorButton()
	{
		if (m_ExteriorButton != null)
		{
			m_ExteriorButton.isEnabled = false;
		}
	}

	/// <summary>
	/// Enables the exterior button.
	/// </summary>
	private void EnableExteriorButton()
	{
		if (m_ExteriorButton != null)
		{
			m_ExteriorButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Deactivates the exterior button glow.
	/// </summary>
	private void DeactivateExteriorButtonGlow()
	{
		if (m_ExteriorButtonGlow != null)
		{
			m_ExteriorButtonGlow.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the exterior button glow.
	/// </summary>
	private void ActivateExteriorButtonGlow()
	{
		if (m_ExteriorButtonGlow != null)
		{
			m_ExteriorButtonGlow.SetActive(true);
		}
	}

	/// <summary>
	/// Activates the exterior button.
	/// </summary>
	private void ActivateExteriorButton()
	{
		if (m_ExteriorButton != null)
		{
			m_ExteriorButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Stops the currently running step.
	/// </summary>
	public override void StopStep()
	{
		base.StopStep();

		// Unlike TutorialStep04, the ore is restored after the base stop; both save right after.
		MonoSingleton<PlayerProfile>.Instance.SetOreQuantity(mOreCountBefore);
		MonoSingleton<PlayerProfile>.Instance.SaveAll();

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
