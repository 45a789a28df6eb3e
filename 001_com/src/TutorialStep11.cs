/*
 * Sets up the garage exterior for summoning the D-Structs and waits for that button to be pressed.
 * DoStep waits for the play-area controller and the main screen, freezes time, hides four exterior
 * buttons and disables status clicks. Once the status display exists, it blocks player interaction
 * with dinos and pauses their AI. Only the D-Structs button is then shown again, highlighted and
 * hooked to OnSpawnDstructsClick, while a named coroutine voices the prompt until the click flag
 * is set. StopStep restarts time but leaves AI paused and interaction disabled.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep11 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;
    public EVoiceOver m_SummonDStructRepeatVoiceOver;

    private GarageOutsideMainScreen m_GarageOutsideMainScreen;
    private GaragePlayAreaLevelController m_GaragePlayAreaLevelController;

    private UIButton m_BackButton;
    private UIButton m_ItemSelectionButton;
    private UIButton m_RockSpawnButton;
    private UIButton m_SpawnDstructsButton;

    private bool m_SpawnDstrucsButtonClick;
    private EventDelegate m_SpawnDstructsEvent;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        m_SpawnDstrucsButtonClick = false;
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        // Yields each frame until the controller is instantiated and the main screen is
        // registered.
        while (!MonoSingleton<GaragePlayAreaLevelController>.IsInstantiated || TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_MAIN_SCREEN) == null)
            yield return null;

        m_GaragePlayAreaLevelController = MonoSingleton<GaragePlayAreaLevelController>.Instance;
        m_GaragePlayAreaLevelController.m_TimePassHandler.StopTimePass();

        m_GarageOutsideMainScreen = TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_MAIN_SCREEN).GetComponent<GarageOutsideMainScreen>();

        // The base class GetButton gives UIButton references, which are used to hide buttons and
        // hook the click. The glow is reached through TutoManager's TutorialButton instead.
        m_BackButton = GetButton(ETutorialButtonId.EXTERIOR_BACK);
        m_ItemSelectionButton = GetButton(ETutorialButtonId.EXTERIOR_ITEM_SELECTION);
        m_RockSpawnButton = GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);
        m_SpawnDstructsButton = GetButton(ETutorialButtonId.EXTERIOR_SPAWN_DSTRUCTS);

        m_BackButton.gameObject.SetActive(false);
        m_ItemSelectionButton.gameObject.SetActive(false);
        m_RockSpawnButton.gameObject.SetActive(false);
        m_SpawnDstructsButton.gameObject.SetActive(false);

        m_GarageOutsideMainScreen.EnableStatusClick(false);

        // Interaction and AI are locked only after the status display has appeared.
        while (m_GarageOutsideMainScreen.m_StatusDisplay == null)
            yield return null;

        m_GaragePlayAreaLevelController.DisablePlayerInteraction(m_GaragePlayAreaLevelController.m_DinoSpawner);
        m_GaragePlayAreaLevelController.m_DinoSpawner.PauseAI();
        TutoManager.SetRevvitAnchor(TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR).gameObject);

        m_SpawnDstructsEvent = new EventDelegate(this, "OnSpawnDstructsClick");
        m_SpawnDstructsButton.gameObject.SetActive(true);
        m_SpawnDstructsButton.onClick.Add(m_SpawnDstructsEvent);
        TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_DSTRUCTS).Glow.SetActive(true);

        StartCoroutine("WaitDStructSpawnAndRepeatSay");

        while (!m_SpawnDstrucsButtonClick)
            yield return null;

        StopCoroutine("WaitDStructSpawnAndRepeatSay");

        // Cuts off any prompt still playing once the button is pressed.
        TutoManager.StopCurrentVo();

        TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_DSTRUCTS).Glow.SetActive(false);

        StepDone();

        yield return null;
    }

    /// <summary>
    /// Plays m_VoiceOver1 first, then m_SummonDStructRepeatVoiceOver 9 s after each line ends,
    /// until the coroutine is stopped.
    /// </summary>
    private IEnumerator WaitDStructSpawnAndRepeatSay()
    {
        yield return TutoManager.RevvitSay(m_VoiceOver1.ToString());

        while (true)
        {
            yield return new WaitForSeconds(9);
            yield return TutoManager.RevvitSay(m_SummonDStructRepeatVoiceOver.ToString());
        }
    }

    public void OnSpawnDstructsClick()
    {
        m_SpawnDstructsButton.onClick.Remove(m_SpawnDstructsEvent);

        m_SpawnDstrucsButtonClick = true;
    }

    public override void StopStep()
    {
        base.StopStep();
        if (m_GaragePlayAreaLevelController != null)
            m_GaragePlayAreaLevelController.m_TimePassHandler.StartTimePass();
        StopAllCoroutines();
    }

    protected override void UpdateStep() { }
}
