/*
 * Runs one tutorial step on the garage exterior. A coroutine waits until the play area controller
 * and exterior screen exist, then stops time, clears the current decor and reptool, hides four
 * exterior buttons and disables status clicks. It then waits for the dino actor to load, blocks
 * player interaction with it and pauses its AI. The status display glows while the Revvit
 * voice-over plays and for one second after, then the step reports done. StopStep halts the
 * coroutine wherever it is waiting.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class TutorialStep06 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private GarageOutsideMainScreen m_GarageOutsideMainScreen;
    private GaragePlayAreaLevelController m_GaragePlayAreaLevelController;
    private UIButton m_BackButton;
    private UIButton m_ItemSelectionButton;
    private UIButton m_RockSpawnButton;
    private UIButton m_SpawnDstructsButton;

    public TutorialStep06()
    {
    }

    /// <summary>
    /// No precondition is checked here; readiness is handled by the wait loops inside DoStep.
    /// </summary>
    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        base.StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        // Both checks are needed because the controller instance and the screen lookup are
        // dereferenced right after; yielding null rechecks once per frame.
        while (!GaragePlayAreaLevelController.IsInstantiated || TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_MAIN_SCREEN) == null)
        {
            yield return null;
        }

        m_GaragePlayAreaLevelController = GaragePlayAreaLevelController.Instance;

        // Stop time
        m_GaragePlayAreaLevelController.m_TimePassHandler.StopTimePass();

        // Remove decors
        PlayerProfile.Instance.SetCurrentDecorLeft(string.Empty);
        PlayerProfile.Instance.SetCurrentReptool(string.Empty);

        m_GaragePlayAreaLevelController.RemoveCurrentDecor();
        // Unloading on either flag covers a reptool still loading as well as one already loaded.
        if (m_GaragePlayAreaLevelController.m_ReptoolSpawner.IsLoading || m_GaragePlayAreaLevelController.m_ReptoolSpawner.IsActorLoaded)
        {
            m_GaragePlayAreaLevelController.m_ReptoolSpawner.UnloadActor();
        }

        // Find references
        m_GarageOutsideMainScreen = TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_MAIN_SCREEN).GetComponent<GarageOutsideMainScreen>();

        m_BackButton = GetButton(ETutorialButtonId.EXTERIOR_BACK);
        m_ItemSelectionButton = GetButton(ETutorialButtonId.EXTERIOR_ITEM_SELECTION);
        m_RockSpawnButton = GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);
        m_SpawnDstructsButton = GetButton(ETutorialButtonId.EXTERIOR_SPAWN_DSTRUCTS);

        // Hide buttons
        m_BackButton.gameObject.SetActive(false);
        m_ItemSelectionButton.gameObject.SetActive(false);
        m_RockSpawnButton.gameObject.SetActive(false);
        m_SpawnDstructsButton.gameObject.SetActive(false);

        // Disable status click
        m_GarageOutsideMainScreen.EnableStatusClick(false);

        // The status display can still be null after the screen exists, and the glow calls below
        // dereference it.
        while (m_GarageOutsideMainScreen.m_StatusDisplay == null)
        {
            yield return null;
        }

        // Stop dino AI and block player interaction
        while (!m_GaragePlayAreaLevelController.m_DinoSpawner.IsActorLoaded)
        {
            yield return null;
        }
        yield return null;
        m_GaragePlayAreaLevelController.DisablePlayerInteraction(m_GaragePlayAreaLevelController.m_DinoSpawner);
        m_GaragePlayAreaLevelController.m_DinoSpawner.PauseAI();

        // Set revvit anchor for the garage exterior.
        TutoManager.SetRevvitAnchor(TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR).gameObject);

        // Show glow on the status display.
        m_GarageOutsideMainScreen.m_StatusDisplay.ShowIconStatusGlow(true);
        m_GarageOutsideMainScreen.m_StatusDisplay.ShowLevelProgressBarGlow(true);

        // The glow stays on through this voice-over and the one-second pause after it.
        yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
        // Wait a moment
        yield return new WaitForSeconds(1f);

        m_GarageOutsideMainScreen.m_StatusDisplay.ShowIconStatusGlow(false);
        m_GarageOutsideMainScreen.m_StatusDisplay.ShowLevelProgressBarGlow(false);

        // Both glows are off before the step reports done, so nothing stays highlighted for the
        // next step.
        StepDone();

        yield return null;
    }

    public override void StopStep()
    {
        base.StopStep();

        // Ends DoStep at whatever wait it is in, so StepDone is not reached when the step is
        // stopped early.
        StopAllCoroutines();
    }

    protected override void UpdateStep()
    {
    }
}
