/*
 * Serves as a debug screen for one character's XP and body-part progression, drawn with IMGUI.
 * Start resets the stored profile when none exists yet and subscribes to the level manager's two
 * level-up events, whose handlers append lines to a shared text log. Each OnGUI pass reads XP and
 * body-part values from CharacterProfiles, derives the level and progress percentage through
 * CharacterLevelUtil, and writes back whatever the buttons change.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

using UnityEngine.UI;

public class LevelingDebug : MonoBehaviour
{
    public string m_CharacterName;

    /// <summary>
    /// Grows by one line per level-up event and is cleared only by Reset.
    /// </summary>
    private string m_EventLog = string.Empty;

    // Use this for initialization
    void Start()
    {
        // A reset happens here only for a character with no stored stats, so existing progress
        // survives restarting the scene.
        if (!MonoSingleton<CharacterProfiles>.Instance.CharacterStatsExist(m_CharacterName))
        {
            Reset();
        }

        MonoSingleton<CharacterLevelManager>.Instance.OnCharacterLevelUp += OnCharacterLevelUp;
        MonoSingleton<CharacterLevelManager>.Instance.OnBodyPartLevelUp += OnBodyPartLevelUp;
    }

    /// <summary>
    /// Puts XP at 0 and every body part of the character at level 1 with zero interactions,
    /// persists all profiles, then clears the log.
    /// </summary>
    private void Reset()
    {
        MonoSingleton<CharacterProfiles>.Instance.SetCharacterXP(m_CharacterName, 0);

        List<int> types = BodyPartLevelUtil.GetBodyPartTypeForCharacter(m_CharacterName);
        foreach (int type in types)
        {
            // Body-part keys are the integer type turned into text, so type 3 is stored under "3";
            // OnGUI reads with the same keys.
            MonoSingleton<CharacterProfiles>.Instance.SetCharacterBodyPartLevel(m_CharacterName, type.ToString(), 1);
            MonoSingleton<CharacterProfiles>.Instance.SetCharacterBodyPartInteractionCount(m_CharacterName, type.ToString(), 0);
        }
		MonoSingleton<CharacterProfiles>.Instance.SaveAll();
        m_EventLog = string.Empty;
    }

    private void OnCharacterLevelUp(string aCharacterUniqueName, int aLevel)
    {
        // Lines are appended and never trimmed, so the label below grows with each event.
        m_EventLog += aCharacterUniqueName + " LEVELED UP!!! New level : " + aLevel + "\n";
    }

    private void OnBodyPartLevelUp(string aCharacterUniqueName, EBodyPartType aBodyPart, int aLevel)
    {
        m_EventLog += aCharacterUniqueName + aBodyPart.ToString() + " LEVELED UP!!! New level : " + aLevel + "\n";
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 100, Screen.width, 1000));

        if (GUILayout.Button("Reset"))
        {
            Reset();
        }

        GUILayout.Label("Character name : " + m_CharacterName);

        // Level, total XP for the current level and nextLevelXp are all derived from the single XP
        // value read here.
        int xp = MonoSingleton<CharacterProfiles>.Instance.GetCharacterXP(m_CharacterName);
        int nextLevelXp = CharacterLevelUtil.GetXpNeededForNextLevel(m_CharacterName, xp);
        int level = CharacterLevelUtil.GetCurrentLevel(m_CharacterName, xp);
        int prevLevelXp = CharacterLevelUtil.GetTotalXpNeededForCurrentLevel(m_CharacterName, xp);

        // Sums the progress inside the current level and nextLevelXp, then takes progress over
        // that sum. For example, xp 30, prevLevelXp 20 and nextLevelXp 15 give xpDiff 25 and
        // percent 0.4, shown as 40%.
        int xpDiff = xp - prevLevelXp + nextLevelXp;
        float percent = 0;
        // When xpDiff is zero or negative the division is skipped and the bar shows 0%.
        if (xpDiff > 0)
        {
            percent = (float)(xp - prevLevelXp) / xpDiff;            
        }        

        GUILayout.Label("Current level : " + level);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Xp : " + xp + "   (" + nextLevelXp + ") - " + (percent * 100) + "%");
        // The else-if chain handles at most one of the three XP buttons per GUI pass.
        if (GUILayout.Button("Add 1 XP"))
        {
            MonoSingleton<CharacterLevelManager>.Instance.AddXp(m_CharacterName, 1);
        }
        else if(GUILayout.Button("Add 5 XP"))
        {
            MonoSingleton<CharacterLevelManager>.Instance.AddXp(m_CharacterName, 5);
        }
        else if (GUILayout.Button("Add 50 XP"))
        {
            MonoSingleton<CharacterLevelManager>.Instance.AddXp(m_CharacterName, 50);
        }
        GUILayout.EndHorizontal();

        GUILayout.Label("====BODY PARTS====");

        List<int> types = BodyPartLevelUtil.GetBodyPartTypeForCharacter(m_CharacterName);

        GUILayout.BeginHorizontal();
        GUILayout.Label("PART");
        GUILayout.Label("Level");
        GUILayout.Label("Interaction Count");
        GUILayout.Label("Action");
        GUILayout.EndHorizontal();

        // Each body part gets one row: its enum name with the raw number, its level, its
        // interaction count and an Interact button.
        foreach (int type in types)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(((EBodyPartType)type).ToString() + "(" + type+ ")");
            int level1 = MonoSingleton<CharacterProfiles>.Instance.GetCharacterBodyPartLevel(m_CharacterName, type.ToString());
            GUILayout.Label(level1.ToString());
            int interaction = MonoSingleton<CharacterProfiles>.Instance.GetCharacterBodyPartInteractionCount(m_CharacterName, type.ToString());
            GUILayout.Label(interaction.ToString());

            if (GUILayout.Button("Interact"))
            {
                // Adds one to the count read just above and writes it back to the profile under
                // the same text key.
                interaction++;
                MonoSingleton<CharacterProfiles>.Instance.SetCharacterBodyPartInteractionCount(m_CharacterName, type.ToString(), interaction);
            }
            GUILayout.EndHorizontal();
        }

        GUILayout.Label("====EVENT====");
        GUILayout.Label(m_EventLog);

        GUILayout.EndArea();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
