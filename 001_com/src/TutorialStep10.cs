/*
 * Has the player close the item selection menu. DoStep waits for the menu screen, then enables and
 * highlights its close button. It moves Revvit to the second exterior anchor, waits for it to
 * load, and repeats a prompt until the screen lookup returns null, meaning the menu has closed. It
 * then cuts the voice-over short and calls StepDone.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep10 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private TutorialButton m_ItemSelectionCloseButton;
    private GameObject m_RevittAnchor;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        while (TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_ITEM_SELECTION) == null)
            yield return null;

        m_ItemSelectionCloseButton = TutoManager.GetButton(ETutorialButtonId.ITEM_SELECTION_CLOSE);
        // Enables the inner Button, the same object whose onClick the other steps hook.
        m_ItemSelectionCloseButton.Button.isEnabled = true;
        m_ItemSelectionCloseButton.Glow.SetActive(true);

        m_RevittAnchor = TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR_2).gameObject;
        TutoManager.SetRevvitAnchor(m_RevittAnchor);
        while (TutoManager.IsLoadingRevvit)
            yield return null;

        StartCoroutine("WaitCloseMenuAndRepeatSay");

        // No click handler is used here; the step finishes only when the screen is gone.
        while (TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_ITEM_SELECTION) != null)
            yield return null;

        StopCoroutine("WaitCloseMenuAndRepeatSay");

        TutoManager.StopCurrentVo();

        StepDone();

        yield return null;
    }

    private IEnumerator WaitCloseMenuAndRepeatSay()
    {
        while (true)
        {
            // Speaks at once, then again 9 s after each line ends.
            yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
            yield return new WaitForSeconds(9);
        }
    }

    public override void StopStep()
    {
        base.StopStep();
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
