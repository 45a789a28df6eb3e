/*
 * Lets the player play freely until the rival D-Structs actor despawns. DoStep restores dino
 * interaction and AI with a reset behaviour tree, freezes time, and enables the rock and item
 * selection buttons. It also starts ForceDeactivateButton, which every frame hides the back
 * button, disables the reptool tab and blocks status clicks. It then polls ActorManager for the
 * rival actor, subscribes OnDstructsDespawn to its despawn event and waits for the flag that
 * handler sets. StopStep restarts time, and its StopAllCoroutines is what ends the endless
 * ForceDeactivateButton loop.
 */
using BelmeZa;
using UnityEngine;
using System.Collections;

public class TutorialStep12 : TutorialStep
{
    public EVoiceOver m_VoiceOver1;

    private GaragePlayAreaLevelController m_GaragePlayAreaLevelController;
    private UIButton m_BackButton;
    private UIButton m_ItemSelectionButton;
    private TutorialButton m_RockSpawnButton;
    private UIButton m_SpawnDstructsButton;
    private Actor m_Dstructs;
    private bool m_DestructsDepsawn;

    public override bool CanStart()
    {
        return true;
    }

    public override void StartStep()
    {
        base.StartStep();
        m_DestructsDepsawn = false;
        StartCoroutine(DoStep());
    }

    private IEnumerator DoStep()
    {
        // The controller is read without waiting, so this step relies on it already existing when
        // the step starts.
        m_GaragePlayAreaLevelController = MonoSingleton<GaragePlayAreaLevelController>.Instance;
        m_GaragePlayAreaLevelController.EnablePlayerInteraction(m_GaragePlayAreaLevelController.m_DinoSpawner);
        m_GaragePlayAreaLevelController.m_DinoSpawner.ResumeAIWithResetBehaviorTree();
        m_GaragePlayAreaLevelController.m_TimePassHandler.StopTimePass();

        m_RockSpawnButton = TutoManager.GetButton(ETutorialButtonId.EXTERIOR_SPAWN_ROCK);
        m_RockSpawnButton.gameObject.SetActive(true);
        m_RockSpawnButton.isEnabled = true;

        m_ItemSelectionButton = GetButton(ETutorialButtonId.EXTERIOR_ITEM_SELECTION);
        m_ItemSelectionButton.gameObject.SetActive(true);
        m_ItemSelectionButton.isEnabled = true;

        StartCoroutine("ForceDeactivateButton");

        TutoManager.SetRevvitAnchor(TutoManager.GetAnchor(ETutorialAnchorId.GARAGE_EXTERIOR_REVVIT_ANCHOR).gameObject);
        // This line is not awaited, so the actor lookup begins while it plays.
        TutoManager.RevvitSay(m_VoiceOver1.ToString());

        m_Dstructs = MonoSingleton<ActorManager>.Instance.GetRivalActor();

        // Looks the actor up once per frame until it exists; the despawn handler is attached only
        // after it is found.
        while (m_Dstructs == null)
        {
            m_Dstructs = MonoSingleton<ActorManager>.Instance.GetRivalActor();
            yield return null;
        }

        (m_Dstructs as RivalActor).OnDespawn += new System.Action<string>(OnDstructsDespawn);

        while (!m_DestructsDepsawn)
            yield return null;

        StepDone();

        yield return null;
    }

    /// <summary>
    /// The loop never exits by itself. Each lookup is null-checked, so a missing button, tab or
    /// screen on a given frame is skipped.
    /// </summary>
    private IEnumerator ForceDeactivateButton()
    {
        while (true)
        {
            UIButton backButton = GetButton(ETutorialButtonId.EXTERIOR_BACK);
            if (backButton != null)
            {
                backButton.gameObject.SetActive(false);
            }
            UIButton reptoolTab = GetButton(ETutorialButtonId.ITEM_SELECTION_REPTOOL_TAB);

            if (reptoolTab != null)
            {
                // The tab component and its UIButton are disabled separately.
                reptoolTab.GetComponent<UIButtonTab>().isEnabled = false;
                reptoolTab.isEnabled = false;
            }

            TutorialScreen screen = TutoManager.GetScreen(ETutorialScreenId.GARAGE_EXTERIOR_MAIN_SCREEN);

            if (screen != null)
            {
                screen.GetComponent<GarageOutsideMainScreen>().EnableStatusClick(false);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Unsubscribing with a new Action built from the same method works because C# delegate removal
    /// matches by target and method, not by instance. The name parameter is not used.
    /// </summary>
    private void OnDstructsDespawn(string aCharacterUniqueName)
    {
        (m_Dstructs as RivalActor).OnDespawn -= new System.Action<string>(OnDstructsDespawn);

        m_DestructsDepsawn = true;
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
