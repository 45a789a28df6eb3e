/*
 * Makes the player open the item selection menu. DoStep disables the rock button, then shows and
 * highlights the item selection button and registers OnItemSelectionButtonClick. It polls the flag
 * that this handler sets while a named coroutine repeats the prompt. After the click the button
 * loses its glow and is disabled before StepDone.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep08 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private TutorialButton m_RockSpawnButton;
    private TutorialButton m_ItemSelectionButton;

    private bool m_IsItemSelectionClick;
    private EventDelegate m_ItemSelectionButtonEvent;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        m_IsItemSelectionClick = false;
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        m_RockSpawnButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);
        m_ItemSelectionButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_ITEM_SELECTION);

        // The rock button is disabled rather than hidden, so it stays visible but cannot be
        // pressed in this step.
        m_RockSpawnButton.isEnabled = false;

        m_ItemSelectionButton.gameObject.SetActive(true);
        m_ItemSelectionButton.Glow.SetActive(true);

        m_ItemSelectionButtonEvent = new EventDelegate(this, "OnItemSelectionButtonClick");
        m_ItemSelectionButton.Button.onClick.Add(m_ItemSelectionButtonEvent);

        // Started by name so that StopCoroutine("WaitButtonClickAndRepeat") can end it. The
        // coroutine speaks at once, then again 9 s after each line finishes.
        StartCoroutine("WaitButtonClickAndRepeat");

        while (!m_IsItemSelectionClick)
            yield return null;

        StopCoroutine("WaitButtonClickAndRepeat");

        m_ItemSelectionButton.Glow.SetActive(false);
        m_ItemSelectionButton.isEnabled = false;

        StepDone();

        yield return null;
    }

    public IEnumerator WaitButtonClickAndRepeat()
    {
        while (!m_IsItemSelectionClick)
        {
            yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
            yield return new WaitForSeconds(9);
        }
    }

    public void OnItemSelectionButtonClick()
    {
        // Removing the same EventDelegate instance that was added detaches this step from the
        // button.
        m_ItemSelectionButton.Button.onClick.Remove(m_ItemSelectionButtonEvent);
        m_IsItemSelectionClick = true;
    }

    public override void StopStep()
    {
        base.StopStep();
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
