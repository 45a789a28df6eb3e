/*
 * Asks the player to press the back button while the garage is frozen. StartStep disables the
 * D-Structs and rock buttons right away. DoStep stops time, starts ForceStopAI to pause dino AI
 * every frame, blocks player interaction, disables item selection, highlights the back button and
 * repeats a prompt. After 0.2 s it hooks OnBackButtonClick, shows the back button and waits for
 * that handler's flag. StopStep undoes the freeze: it restores interaction, restarts AI with a
 * reset tree, restarts time and removes Revvit.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep13 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private GaragePlayAreaLevelController m_GaragePlayAreaLevelController;
    private TutorialButton m_SpawnDstructsButton;
    private TutorialButton m_RockSpawnButton;
    private TutorialButton m_BackButton;
    private TutorialButton m_ItemSelectionButton;

    private bool m_BackButtonClick;
    private EventDelegate m_BackButtonEvent;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();

        m_SpawnDstructsButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_DSTRUCTS);
        m_SpawnDstructsButton.isEnabled = false;

        m_RockSpawnButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);
        m_RockSpawnButton.isEnabled = false;

        m_BackButtonClick = false;

        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        m_GaragePlayAreaLevelController = MonoSingleton<GaragePlayAreaLevelController>.Instance;
        m_GaragePlayAreaLevelController.m_TimePassHandler.StopTimePass();

        // Started from an IEnumerator rather than by name, so only StopAllCoroutines in StopStep
        // ends it.
        StartCoroutine(ForceStopAI());

        m_GaragePlayAreaLevelController.DisablePlayerInteraction(m_GaragePlayAreaLevelController.m_DinoSpawner);

        m_ItemSelectionButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_ITEM_SELECTION);
        m_ItemSelectionButton.isEnabled = false;

        TutoManager.GetButton(ETutorialButtonId.EXTERIOR_BACK).Glow.SetActive(true);
        StartCoroutine("WaitAndRepeatDialog");

        // The glow and the prompt start 0.2 s before the button is hooked and activated.
        yield return new WaitForSeconds(0.2f);

        m_BackButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_BACK);
        m_BackButtonEvent = new EventDelegate(this, "OnBackButtonClick");
        m_BackButton.Button.onClick.Add(m_BackButtonEvent);
        m_BackButton.gameObject.SetActive(true);

        while (!m_BackButtonClick)
            yield return null;

        StopCoroutine("WaitAndRepeatDialog");

        StepDone();

        yield return null;
    }

    private IEnumerator WaitAndRepeatDialog()
    {
        while (true)
        {
            yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());
            // Speaks at once, then again 9 s after each line ends.
            yield return new WaitForSeconds(9);
        }
    }

    private IEnumerator ForceStopAI()
    {
        while (true)
        {
            // Pausing every frame keeps the AI paused even if something resumes it during the
            // step.
            m_GaragePlayAreaLevelController.m_DinoSpawner.PauseAI();
            yield return null;
        }
    }

    private void OnBackButtonClick()
    {
        // Unhooking before setting the flag keeps a second press from running this again.
        m_BackButton.Button.onClick.Remove(m_BackButtonEvent);

        m_BackButtonClick = true;
    }

    public override void StopStep()
    {
        base.StopStep();
        if (m_GaragePlayAreaLevelController != null)
        {
            m_GaragePlayAreaLevelController.EnablePlayerInteraction(m_GaragePlayAreaLevelController.m_DinoSpawner);
            // This runs before StopAllCoroutines in the same call, and ForceStopAI gets no further
            // frame after that, so the AI stays resumed.
            m_GaragePlayAreaLevelController.m_DinoSpawner.ResumeAIWithResetBehaviorTree();
            m_GaragePlayAreaLevelController.m_TimePassHandler.StartTimePass();
        }

        TutoManager.RemoveRevvit();
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
