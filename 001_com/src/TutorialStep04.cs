using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;
using com.garrarel.dinotrux.content;

/// <summary>
/// Tutorial step04 logic class.
/// </summary>
public class TutorialStep04 : TutorialStep
{
		
	/// <summary>
	/// Tutorial first loop.
	/// </summary>
	public EVoiceOver m_VoiceOver1;

	/// <summary>
	/// Tutorial second loop.
	/// </summary>
	public EVoiceOver m_VoiceOver2;

	/// <summary>
	/// Tutorial feed animation end.
	/// </summary>
	public EVoiceOver m_VoiceOver3;

	/// <summary>
	/// Tutorial feed animation end beyond.
	/// </summary>
	public EVoiceOver m_VoiceOver4;

	/// <summary>
	/// Ore quantity restored when the step stops.
	/// </summary>
	private int mOreCountBefore;

	private TutorialButton m_FeedButton;
	private GameObject m_FeedButtonGlow;
	private bool m_FeedStart;
	private bool m_FeedEnd;
	private GarageInteriorLevelController m_GarageInteriorLevelController;

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialStep04"/> class.
	/// </summary>
	public TutorialStep04()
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
		m_FeedStart = false;
		m_FeedEnd = false;

		// Saved so StopStep can put back the player's real ore count.
		mOreCountBefore = MonoSingleton<PlayerProfile>.Instance.GetCurrentOreQuantity();

		// Exactly one ore, so the feed button can be used once during the lesson.
		MonoSingleton<PlayerProfile>.Instance.SetOreQuantity(1);

		m_FeedButton = TutoManager.GetButton(ETutorialButtonId.INTERIOR_FEED);
		m_FeedButtonGlow = TutoManager.GetButton(ETutorialButtonId.INTERIOR_FEED).Glow;

		m_GarageInteriorLevelController = MonoSingleton<GarageInteriorLevelController>.Instance;
		StartCoroutine(DoStep());
	}

	/// <summary>
	/// Steps the coroutine.
	/// </summary>
	/// <returns>The step coroutine.</returns>
	private IEnumerator DoStep()
	{
		// Désactiver le bouton feed
		DisableFeedButton();

		// Activer le glow du bouton Feed
		ActivateFeedButtonGlow();
		// Keeps Feed disabled every frame while the first line plays. The button is already
		// active, it just cannot be pressed yet.
		StartCoroutine("ForceDisableFeedButton");

		// Faire parler Tyrux
		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());

		// Activer le bouton feed
		ActivateFeedButton();
		StopCoroutine("ForceDisableFeedButton");

		// Not yielded, so the listeners and the enable below run while this line is still playing.
		TutoManager.RevvitSay(m_VoiceOver2.ToString());

		// Ajouter les listeners du début et de la fin du feed
		AddListenerFeedButtonClick();

		// Attendre le clic du bouton Feed
		EnableFeedButton();
		// Feeding can finish before the repeat loop reaches its next hint; both flags are checked
		// separately.
		StartCoroutine("WaitFeedStartAndRepeat");
		while (!m_FeedStart)
		{
			yield return null;
		}

		StopCoroutine("WaitFeedStartAndRepeat");
		TutoManager.StopCurrentVo();

		DeactivateFeedButtonGlow();

		// Attendre la fin de l'animation
		while (!m_FeedEnd)
		{
			yield return null;
		}

		// Faire parler Tyrux
		yield return TutoManager.RevvitSay(m_VoiceOver3.ToString());
		yield return new WaitForSeconds(1.0f);
		yield return TutoManager.RevvitSay(m_VoiceOver4.ToString());

		StepDone();
		
		yield return null;
	}

	/// <summary>
	/// Forces the bouton feed désactivation.
	/// </summary>
	/// <returns>The bouton feed désactivation.</returns>
	private IEnumerator ForceDisableFeedButton()
	{
		while (true)
		{
			m_FeedButton.isEnabled = false;
			yield return null;
		}
	}

	/// <summary>
	/// Waits the feed start and repeat.
	/// </summary>
	/// <returns>The feed start and repeat.</returns>
	private IEnumerator WaitFeedStartAndRepeat()
	{
		while (!m_FeedStart)
		{
			yield return new WaitForSeconds(9.0f);
			yield return TutoManager.RevvitSay(m_VoiceOver2.ToString());
		}
	}

	/// <summary>
	/// Adds the listener feed button click.
	/// </summary>
	private void AddListenerFeedButtonClick()
	{
		m_GarageInteriorLevelController.OnFeedStart += OnFeedStart;
		m_GarageInteriorLevelController.OnFeedEnd += OnFeedEnd;
	}

	/// <summary>
	/// Called when feed start
	/// </summary>
	private void OnFeedStart()
	{
		m_GarageInteriorLevelController.OnFeedStart -= OnFeedStart;
		m_FeedStart = true;
	}

	/// <summary>
	/// Called when feed end
	/// </summary>
	private void OnFeedEnd ()
	{
		// Handlers remove themselves, so a later feed does not change the flags of a finished
		// step.
		m_GarageInteriorLevelController.OnFeedEnd -= OnFeedEnd;
		m_FeedEnd = true;
	}

	/// <summary>
	/// Disables the feed button.
	/// </summary>
	private void DisableFeedButton()
	{
		m_FeedButton.isEnabled = false;
	}

	/// <summary>
	/// Enables the feed button unless the character is rotating.
	/// </summary>
	private void EnableFeedButton()
	{
		// If Tyrux is rotating at that moment, the button stays disabled, and nothing here enables
		// it again.
		if (!m_GarageInteriorLevelController.m_DinoLoader.Rotator.IsRotating)
		{
			m_FeedButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Deactivates the feed button glow.
	/// </summary>
	private void DeactivateFeedButtonGlow()
	{
		if (m_FeedButtonGlow != null)
		{
			m_FeedButtonGlow.SetActive(false);
		}
	}

	/// <summary>
	/// Activates the feed button glow.
	/// </summary>
	private void ActivateFeedButtonGlow()
	{
		if (m_FeedButtonGlow != null)
		{
			m_FeedButtonGlow.SetActive(true);
		}
	}

	/// <summary>
	/// Activates the feed button.
	/// </summary>
	private void ActivateFeedButton()
	{
		m_FeedButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops the currently running step.
	/// </summary>
	public override void StopStep()
	{
		// Ore is restored and saved before the base stop, so the count is put back even when the
		// step is stopped early.
		MonoSingleton<PlayerProfile>.Instance.SetOreQuantity(mOreCountBefore);
		MonoSingleton<PlayerProfile>.Instance.SaveAll();	

		base.StopStep();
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
