using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AllalorTools;
using BelmeZa;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.content;


/// <summary>
/// Character selection step: shows only the Tyrux entry, speaks two intro lines, then repeats a
/// hint until a character is picked.
/// </summary>
public class TutorialStep02 : TutorialStep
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
	/// Tutorial third loop and beyond.
	/// </summary>
	public EVoiceOver m_VoiceOver3;

	private CharacterSelectionScreen m_CharacterSelectionScreen;
	private UIButton m_BackButton;
	private UIButton m_InfoButton;
	private UIButton m_ImageButton;
	private UIButton m_VideoButton;
	private UIButton m_NextSkinButton;
	private UIButton m_PreviousSkinButton;
	private bool m_IsCharacterClick;

	/// <summary>
	/// Initializes a new instance of the <see cref="TutorialStep02"/> class.
	/// </summary>
	public TutorialStep02()
	{

	}

	/// <summary>
	/// Determines whether this instance can start.
	/// </summary>
	/// <returns><c>true</c> if this instance can start; otherwise, <c>false</c>.</returns>
	public override bool CanStart()
	{
		// Also waits for the info button, so the screen's buttons exist before DoStep hides them.
		if (TutoManager.GetScreen(ETutorialScreenId.CHARACTER_SELECTION_SCREEN) != null
			&& GetButton(ETutorialButtonId.INTERIOR_INFO) != null) // The characterselection screen is loaded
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
		m_IsCharacterClick = false;
		StartCoroutine(DoStep());
	}

	/// <summary>
	/// Steps the coroutine.
	/// </summary>
	/// <returns>The step coroutine.</returns>
	private IEnumerator DoStep()
	{
		// CharacterSelection init
		TutorialScreen lTutorialScreen = TutoManager.GetScreen(ETutorialScreenId.CHARACTER_SELECTION_SCREEN);
		m_CharacterSelectionScreen = lTutorialScreen.GetComponent<CharacterSelectionScreen>();
		

		List<ItemContentData> lItemContent = new List<ItemContentData>();
		TItemSelectionContent lSelectionContent = TTutorialConfigHelper.GetTyruxItemSelectionContentTemplate();
		TCharacter lCharacter = TTutorialConfigHelper.GetTyruxCharacterTemplate();
		lItemContent.Add(TItemSelectionContentHelper.CreateContent(lSelectionContent, lCharacter));
		
		// The list is replaced with a single entry, so the player can only pick Tyrux.
		m_CharacterSelectionScreen.SetListCharacter(lItemContent);

		m_CharacterSelectionScreen.SetShowSkinButtons(false);

		// Collect all interaction button
		m_BackButton = GetButton(ETutorialButtonId.INTERIOR_BACK);
		m_InfoButton = GetButton(ETutorialButtonId.INTERIOR_INFO);
		m_ImageButton = GetButton(ETutorialButtonId.INTERIOR_IMAGE);
		m_VideoButton = GetButton(ETutorialButtonId.INTERIOR_VIDEO);
		m_NextSkinButton = GetButton(ETutorialButtonId.INTERIOR_NEXT_SKIN);
		m_PreviousSkinButton = GetButton(ETutorialButtonId.INTERIOR_PREVIOUS_SKIN);

		m_CharacterSelectionScreen.OnCharacterSelected += OnCharacterSelected;

		DeactivateAllButton();

		// The blocker stays up while the two intro lines play, so taps during the introduction are
		// ignored.
		TutoManager.ShowBlocker(true);

		yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
		yield return new WaitForSeconds(0.5f);
		yield return TutoManager.RevvitSay(m_VoiceOver2.ToString());
		
		TutoManager.ShowBlocker(false);

		// Started by name so StopCoroutine("SayDialogAndRepeat") can stop it later. This form only
		// works with string-started coroutines.
		StartCoroutine("SayDialogAndRepeat");
		while (m_IsCharacterClick == false)
		{
			yield return null;
		}

		StopCoroutine("SayDialogAndRepeat");
		StepDone();

		yield return null;
	}

	/// <summary>
	/// Says the dialog and repeat
	/// </summary>
	private IEnumerator SayDialogAndRepeat()
	{
		// Loops until it is stopped. Each cycle is one voice line plus a 9 second pause, so the
		// hint repeats about every 9 seconds plus the clip length.
		while(true)
		{
			yield return TutoManager.RevvitSay(m_VoiceOver3.ToString());
			yield return new WaitForSeconds(9.0f);
		}
	}

	/// <summary>
	/// Raises the character selected event.
	/// </summary>
	/// <param name="aCharacter">A character.</param>
	/// <param name="aActor">A actor.</param>
	/// <param name="aCharacterState">A character state.</param>
	private void OnCharacterSelected (TCharacter aCharacter, TActor aActor, ContentCharacterState aCharacterState)
	{
		// Unsubscribes on the first selection, so a second tap does not set the flag again.
		m_CharacterSelectionScreen.OnCharacterSelected -= OnCharacterSelected;

		m_IsCharacterClick = true;
	}

	/// <summary>
	/// Deactivates all button.
	/// </summary>
	private void DeactivateAllButton()
	{
		List<UIButton> lButtonList = new List<UIButton>()
		{
			m_BackButton, m_InfoButton, m_ImageButton, m_VideoButton, m_NextSkinButton, m_PreviousSkinButton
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
		// Removes the guide character, so no voice line keeps playing after the step is stopped
		// early.
		TutoManager.RemoveRevvit();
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
