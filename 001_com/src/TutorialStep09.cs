/*
 * Waits for the item selection screen, then has the player pick a decor while time is frozen.
 * DoStep stops time passing, removes the current decor, resumes dino AI, disables the menu's close
 * button and subscribes OnDecorChanged on the decor spawner. That handler unsubscribes, clears the
 * manager's m_TutorialItemSelection flag and sets m_DecorChanged, which DoStep polls while a named
 * coroutine repeats the prompt. StopStep clears the flag again and restarts time if DoStep got far
 * enough to fetch the controller.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep09 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private GaragePlayAreaLevelController m_GaragePlayAreaLevelController;
    private TutorialButton m_ItemSelectionCloseButton;
    private GameObject m_RevvitAnchor;
    private bool m_DecorChanged;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        // The flag is raised before the coroutine starts. OnDecorChanged and StopStep both lower
        // it.
        TutoManager.m_TutorialItemSelection = true;
        m_DecorChanged = false;
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        while (TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_ITEM_SELECTION) == null)
            yield return null;

        m_GaragePlayAreaLevelController = MonoSingleton<GaragePlayAreaLevelController>.Instance;
        m_GaragePlayAreaLevelController.m_TimePassHandler.StopTimePass();
        m_GaragePlayAreaLevelController.RemoveCurrentDecor();
        MonoSingleton<PlayerProfile>.Instance.SetCurrentDecorLeft(string.Empty);

        m_GaragePlayAreaLevelController.m_DinoSpawner.ResumeAI();

        m_ItemSelectionCloseButton = TutoManager.GetButton(ETutorialButtonId.ITEM_SELECTION_CLOSE);
        // With the close button disabled, the menu can only be left by choosing a decor.
        m_ItemSelectionCloseButton.isEnabled = false;

        m_GaragePlayAreaLevelController.m_DecorSpawner.OnDecorChanged += OnDecorChanged;

        m_RevvitAnchor = TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR_2).gameObject;
        TutoManager.SetRevvitAnchor(m_RevvitAnchor);
        // Polls until Revvit has loaded at the new anchor. A further 0.5 s then passes before the
        // first line.
        while (TutoManager.IsLoadingRevvit)
            yield return null;

        yield return new WaitForSeconds(0.5f);

        // This line is not awaited. The repeat coroutine waits 9 s before it speaks, so the second
        // line comes 9 s after this one starts.
        TutoManager.RevvitSay(m_VoiceOver1.ToString());

        StartCoroutine("WaitSelectAndRepeatSay");

        while (!m_DecorChanged)
            yield return null;

        StopCoroutine("WaitSelectAndRepeatSay");

        TutoManager.StopCurrentVo();

        StepDone();

        yield return null;
    }

    private void OnDecorChanged()
    {
        m_GaragePlayAreaLevelController.m_DecorSpawner.OnDecorChanged -= OnDecorChanged;
        MonoSingleton<TutorialManager>.Instance.m_TutorialItemSelection = false;

        m_DecorChanged = true;
    }

    private IEnumerator WaitSelectAndRepeatSay()
    {
        while (true)
        {
            yield return new WaitForSeconds(9);
            yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
        }
    }

    public override void StopStep()
    {
        base.StopStep();
        TutoManager.m_TutorialItemSelection = false;
        // The controller is still null if the step is stopped while DoStep waits for the screen.
        if (m_GaragePlayAreaLevelController != null)
        {
            m_GaragePlayAreaLevelController.m_TimePassHandler.StartTimePass();
        }
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
