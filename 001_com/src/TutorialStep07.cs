/*
 * Walks the player through one press of the rock spawn button, with Revvit voice-overs. StartStep
 * resets the click flag and launches DoStep. DoStep plays one line, reveals and highlights the
 * button, hooks OnRockSpawnButtonClick and starts a named coroutine that repeats the prompt. The
 * click handler unhooks itself and sets the flag that both coroutines poll. After the click the
 * step plays a closing line and calls StepDone, and StopStep halts every coroutine of the step.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep07 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;
    public EVoiceOver m_VoiceOver2;
    public EVoiceOver m_VoiceOver3;
    public EVoiceOver m_VoiceOver4;

    private TutorialButton m_RockSpawnButton;

    private bool m_RockButtonClick;
    private EventDelegate m_RockButtonEvent;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        m_RockButtonClick = false;
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        m_RockSpawnButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);

        // Waits for this line to finish. The next line starts without waiting, so the button
        // appears while that line plays.
        yield return TutoManager.RevvitSay(m_VoiceOver2.ToString());

        TutoManager.RevvitSay(m_VoiceOver3.ToString());

        m_RockSpawnButton.gameObject.SetActive(true);
        m_RockSpawnButton.Glow.SetActive(true);
        m_RockSpawnButton.isEnabled = true;

        m_RockButtonEvent = new EventDelegate(this, "OnRockSpawnButtonClick");
        m_RockSpawnButton.Button.onClick.Add(m_RockButtonEvent);

        // Started by name because StopCoroutine with a string only stops a coroutine that was
        // started with that same string.
        StartCoroutine("WaitClickAndRepeatSay");

        while (!m_RockButtonClick)
            yield return null;

        StopCoroutine("WaitClickAndRepeatSay");

        m_RockSpawnButton.Glow.SetActive(false);

        // After the click the step runs a 1.5 s pause, then the full closing line, then a 1 s
        // pause, then StepDone.
        yield return new WaitForSeconds(1.5f);

        yield return TutoManager.RevvitSay(m_VoiceOver4.ToString());

        yield return new WaitForSeconds(1.0f);

        StepDone();

        yield return null;
    }

    private IEnumerator WaitClickAndRepeatSay()
    {
        while (!m_RockButtonClick)
        {
            // Each cycle takes 9 s plus the length of the voice-over. The flag is checked again
            // after the wait, so a click during the wait skips the line.
            yield return new WaitForSeconds(9);

            if (!m_RockButtonClick)
            {
                yield return TutoManager.RevvitSay(m_VoiceOver3.ToString());
            }

            yield return null;
        }
    }

    public void OnRockSpawnButtonClick()
    {
        // Unhooking before setting the flag keeps a second press from running this again.
        m_RockSpawnButton.Button.onClick.Remove(m_RockButtonEvent);

        m_RockButtonClick = true;
    }

    public override void StopStep()
    {
        base.StopStep();
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
