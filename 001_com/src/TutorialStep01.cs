using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.content;

/// <summary>
/// Tutorial step01 logic class.
/// </summary>
public class TutorialStep01 : TutorialStep
{
	/// <summary>
	/// Main menu step: hides every menu button except Play, makes Play glow, and finishes when Play
	/// is clicked.
	/// </summary>
	private UIButton m_OptionButton;
	private UIButton m_MarketingButton;
	private UIButton m_ParentZoneButton;
	private UIButton m_PlayButton;
	private UIButton m_VideoButton;
	private UISprite m_MarketingBar;
	private bool m_IsPlayButtonClicked;
	private EventDelegate m_PlayButtonEvent;

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialStep01"/> class.
	/// </summary>
	public TutorialStep01()
	{
		
	}
	
	/// <summary>
	/// Determines whether this instance can start.
	/// </summary>
	/// <returns><c>true</c> if this instance can start; otherwise, <c>false</c>.</returns>
	public override bool CanStart()
	{
		// The main menu is loaded.
		if (TutoManager.GetScreen(ETutorialScreenId.MAIN_SCREEN) != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts the step.
	/// </summary>
	public override void StartStep()
	{
		base.StartStep();
		// Cleared before the coroutine runs, so a click from an earlier run cannot end this run
		// early.
		m_IsPlayButtonClicked = false;
		StartCoroutine(DoStep());
	}

	/// <summary>
	/// Steps the coroutine.
	/// </summary>
	/// <returns>The step coroutine.</returns>
	private IEnumerator DoStep()
	{
		m_ParentZoneButton = GetButton(ETutorialButtonId.MAIN_MENU_PARENTAL_ZONE);
		m_PlayButton = GetButton(ETutorialButtonId.MAIN_MENU_ENTER_GAME);
		m_OptionButton = GetButton(ETutorialButtonId.MAIN_MENU_OPTION);
		m_MarketingButton = GetButton(ETutorialButtonId.MAIN_MENU_MARKETING);
		m_VideoButton = GetButton(ETutorialButtonId.MAIN_MENU_VIDEO);
		m_VideoButton = GetButton(ETutorialButtonId.MAIN_MENU_VIDEO);
		m_MarketingBar = GetSprite(ETutorialButtonId.MAIN_MENU_MARKETING_BAR);

		// Everything is hidden first so that only Play is shown after the next calls.
		DeactivateAllButton();
		// The listener is added while Play is still hidden, so no click can be lost between
		// showing it and listening.
		AddListenerPlayButtonClick();

		ActivatePlayButton();
		ActivatePlayButtonGlow();

		yield return StartCoroutine(WaitPlayButtonClick());

		StepDone();
	}

	/// <summary>
	/// Waits the play button click.
	/// </summary>
	/// <returns>The play button click.</returns>
	private IEnumerator WaitPlayButtonClick()
	{
		while (m_IsPlayButtonClicked == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Raises the play button click event.
	/// </summary>
	public void OnPlayButtonClick()
	{
		m_IsPlayButtonClicked = true;
	}

	/// <summary>
	/// Adds the listener play button click.
	/// </summary>
	private void AddListenerPlayButtonClick()
	{
		if (m_PlayButton != null)
		{
			// An NGUI EventDelegate calls the method by name through reflection. Renaming
			// OnPlayButtonClick breaks the click silently.
			m_PlayButtonEvent = new EventDelegate();
			m_PlayButtonEvent.methodName = "OnPlayButtonClick";
			m_PlayButtonEvent.target = this;
			m_PlayButton.onClick.Add(m_PlayButtonEvent);
		}
	}

	/// <summary>
	/// Deactivates all button.
	/// </summary>
	private void DeactivateAllButton()
	{
		// The marketing bar is a sprite, not a button, so it is hidden apart from the button list.
		if (m_MarketingBar != null)
		{
			m_MarketingBar.gameObject.SetActive(false);
		}

		List<UIButton> lButtonList = new List<UIButton>()
		{
			m_ParentZoneButton, m_PlayButton, m_OptionButton, m_MarketingButton, m_VideoButton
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
	/// Activates the play button.
	/// </summary>
	private void ActivatePlayButton()
	{
		if (m_PlayButton != null)
		{
			m_PlayButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Activates the play button glow.
	/// </summary>
	private void ActivatePlayButtonGlow()
	{
		if (m_PlayButton != null)
		{
			// The glow is fetched again from TutoManager because m_PlayButton is the plain
			// UIButton, which has no Glow.
			TutoManager.GetButton(ETutorialButtonId.MAIN_MENU_ENTER_GAME).Glow.SetActive(true);
		}
	}

	/// <summary>
	/// Stops the currently running step.
	/// </summary>
	public override void StopStep()
	{
		base.StopStep();
		// Ends DoStep and WaitPlayButtonClick, so StepDone is not called after a stop.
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
