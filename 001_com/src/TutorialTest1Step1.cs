/*
 * Tutorial step that locks the main menu buttons and plays a message and voice line. It then
 * enables only the play button and waits for a click, replaying the prompt every three seconds
 * until the click comes. An EventDelegate added to the button's onClick sets m_PlayButtonClick,
 * which both coroutines poll. StopStep cancels the coroutines and re-enables all three buttons.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class TutorialTest1Step1 : TutorialStep
{
	private UIButton m_MainMenuParentalZone; 
	private UIButton m_PlayButton;
	private UIButton m_OptionButton;
	
	/// <summary>
	/// Kept so the same delegate can be removed from onClick once the click arrives.
	/// </summary>
	private EventDelegate m_PlayButtonEvent;

	private bool m_PlayButtonClick;
	
	/// <summary>
	/// The parental zone, play and option buttons, which StartStep reads, must all be registered.
	/// </summary>
	public override bool CanStart()
	{
		TutorialButton lParentalZoneButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_PARENTAL_ZONE);
		TutorialButton lPlayButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_ENTER_GAME);
		TutorialButton lOptionButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_OPTION);
		if (lParentalZoneButton != null && lPlayButton != null && lOptionButton != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public override void StartStep()
	{
		base.StartStep();
		
		// Reset so a restarted step waits for a fresh click.
		m_PlayButtonClick = false;
		
		// These dereference GetButton results without null checks, so CanStart must return true
		// first.
		m_MainMenuParentalZone = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_PARENTAL_ZONE).Button; 
		m_PlayButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_ENTER_GAME).Button;
		m_OptionButton = TutorialManager.Instance.GetButton(ETutorialButtonId.MAIN_MENU_OPTION).Button;
		
		StartCoroutine(DoStep());
	}
	
	private IEnumerator DoStep()
	{
		DeactivateAllButton();
		
		TutorialManager.Instance.ShowMessageRight("TUTORIAL PLACEHOLDER\nClick on the play button.");
		yield return TutorialManager.Instance.RevvitSay(EVoiceOver.DStructs103_MODIFIED.ToString());
		TutorialManager.Instance.HideMessage();

		m_PlayButtonEvent = new EventDelegate();
		// The delegate reaches the private OnPlayButtonClick by method name, so renaming that
		// method silently breaks the click.
		m_PlayButtonEvent.methodName = "OnPlayButtonClick";
		m_PlayButtonEvent.target = this;
		m_PlayButton.onClick.Add(m_PlayButtonEvent);
		
		ActivatePlayButton();
		
		// Runs alongside the wait loop below; both end once the flag turns true.
		StartCoroutine(WaitPlayButtonClick());
		
		while (!m_PlayButtonClick)
		{
			yield return null;
		}
		
		if (m_PlayButton != null)
		{
			m_PlayButton.onClick.Remove(m_PlayButtonEvent);
		}
		TutorialManager.Instance.HideMessage();
		TutorialManager.Instance.RemoveRevvit();
		
		StepDone();
	}
	
	private IEnumerator WaitPlayButtonClick()
	{
		while(!m_PlayButtonClick)
		{
			// A click during the wait skips the replay at the check below and ends the loop.
			yield return new WaitForSeconds(3);
			if (!m_PlayButtonClick)
			{
				m_PlayButton.enabled = false;
				TutorialManager.Instance.ShowMessageRight("TUTORIAL PLACEHOLDER\nClick on the play button.");
				yield return TutorialManager.Instance.RevvitSay(EVoiceOver.DStructs103_MODIFIED.ToString());
				TutorialManager.Instance.HideMessage();
				m_PlayButton.enabled = true;
			}
		}
	}

	private void DeactivateAllButton()
	{
		m_PlayButton.enabled = false;
		m_MainMenuParentalZone.enabled = false;
		m_OptionButton.enabled = false;
	}
	
	private void ActivateAllButton()
	{
		m_PlayButton.enabled = true;
		m_MainMenuParentalZone.enabled = true;
		m_OptionButton.enabled = true;
	}

	private void ActivatePlayButton()
	{
		m_PlayButton.enabled = true;
	}
	
	private void OnPlayButtonClick()
	{
		m_PlayButtonClick = true;
	}
	
	public override void StopStep()
	{
		base.StopStep();
		StopAllCoroutines();
		TutorialManager.Instance.HideMessage();
		TutorialManager.Instance.RemoveRevvit();
		ActivateAllButton();
	}
	
	protected override void UpdateStep()
	{
		
	}
}
