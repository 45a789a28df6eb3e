/*
 * Fills a character detail screen with the localized name and three title/text panels, whose keys
 * are fixed prefixes plus the character's suffix, then plays the character's bio voice-over. Init
 * runs a coroutine that sets the labels, stores the voice-over id and starts a second coroutine
 * that plays it once the bundle loader has loaded. Replay, stop and Dispose all work through that
 * stored id.
 */
using System;
using System.Collections;
using BelmeZa;
using com.garrarel.dinotrux.character;
using UnityEngine;

public class CharacterMoreInfoScreen : UIScreen
{
    public UILabel m_CharacterName;
    public UILabel m_Panel1Title;
    public UILabel m_Panel1Text;
    public UILabel m_Panel2Title;
    public UILabel m_Panel2Text;
    public UILabel m_Panel3Title;
    public UILabel m_Panel3Text;

    /// <summary>
    /// Set by InitCoroutine; when null or empty, PlayVO and StopVO do nothing.
    /// </summary>
    private string m_PlayingVO;

    /// <summary>
    /// Defaults to an empty lambda, so OnCloseButtonClick can call it with no null check.
    /// </summary>
    public Action OnCloseClick = () => { };

    public Coroutine Init(TCharacter aCharacter, TActor aActor, ActorBundleLoader a_ActorBundleLoader)
    {
        return StartCoroutine(InitCoroutine(aCharacter, aActor, a_ActorBundleLoader));
    }

    private IEnumerator InitCoroutine(TCharacter aCharacter, TActor aActor, ActorBundleLoader a_ActorBundleLoader)
    {
        m_CharacterName.text = Localizer.GetString(LocalizationSection.dino_characters, aActor.displayNameLoc);

        m_Panel1Title.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TITLE_1_PREFIX + aCharacter.moreInfoSuffix);
        m_Panel1Text.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TEXT_1_PREFIX + aCharacter.moreInfoSuffix);

        m_Panel2Title.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TITLE_2_PREFIX + aCharacter.moreInfoSuffix);
        m_Panel2Text.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TEXT_2_PREFIX + aCharacter.moreInfoSuffix);

        m_Panel3Title.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TITLE_3_PREFIX + aCharacter.moreInfoSuffix);
        m_Panel3Text.text = Localizer.GetString(LocalizationSection.dino_characters,
            LocalizationContent_Character.MORE_INFO_TEXT_3_PREFIX + aCharacter.moreInfoSuffix);

        m_PlayingVO = aCharacter.moreInfoBioVo;

        // Not awaited, so the coroutine Init returns ends after one frame while the voice-over may
        // still be waiting.
        StartCoroutine(WaitToPlayVO(a_ActorBundleLoader));

        yield return 0;
    }

    private IEnumerator WaitToPlayVO(ActorBundleLoader a_ActorBundleLoader)
    {
        if (a_ActorBundleLoader != null)
        {
            // Checks once per frame; a null loader skips the wait and plays at once.
            while (!a_ActorBundleLoader.IsLoaded)
                yield return 0;
        }

        PlayVO();
    }

    public void OnReplayVO()
    {
        PlayVO();
    }

    private void PlayVO()
    {
        // Skips the call while the same clip is playing, so repeated replay presses don't restart
        // or stack it.
        if (!String.IsNullOrEmpty(m_PlayingVO) && !VoiceOverPlayer.Instance.IsVoPlaying(m_PlayingVO))
        {
            VoiceOverPlayer.Instance.PlayVO(m_PlayingVO);
        }
    }

    private void StopVO()
    {
        if (!String.IsNullOrEmpty(m_PlayingVO) && VoiceOverPlayer.Instance.IsVoPlaying(m_PlayingVO))
        {
            VoiceOverPlayer.Instance.StopPlaying(m_PlayingVO);
        }
    }

    public void Dispose()
    {
        StopVO();
        
        // Also cancels a pending WaitToPlayVO, so a screen disposed before loading ends never
        // starts its voice-over.
        StopAllCoroutines();
    }

    public void OnCloseButtonClick()
    {
        OnCloseClick();
    }
}
