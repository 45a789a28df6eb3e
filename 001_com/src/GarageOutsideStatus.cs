/*
 * Status screen showing the current character's name, one level widget per body part and the
 * character's background art. Init resets the state and runs DisplayLevelBody. That coroutine
 * first creates the shared status display through the base class, then loads the widget template
 * and reads the character, level and actor data. It places a widget at each configured position
 * and finally applies the background color and textures. Every exit of the coroutine sets
 * m_BodyPartLevelDisplayed to true. Hide removes the status display and all body part widgets.
 */
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using com.garrarel.dinotrux.character.bodypart;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.character.level;

public class GarageOutsideStatus : GarageOutsideStatusDisplayBase
{
    public List<Transform> m_PositionBodyPart;
    public UILabel m_NameLabel;
    public RData m_BodyPartLevelDisplayUI;

    public UITexture m_TrackUITexture;
    public UITexture m_TextureField;
    public UIWidget m_ColorBg;

    private List<GameObject> m_BodyPartLevelDisplayGO;

    private bool m_BodyPartLevelDisplayed;

    public event Action OnBackClick = () => { };

    //Methods
    public void OnBackButton()
    {
        // Back is ignored until everything is loaded, since m_BodyPartLevelDisplayed is only set
        // when DisplayLevelBody finishes.
        if (m_BodyPartLevelDisplayed)
        {
            OnBackClick();
        }
    }

    public override Coroutine Init()
    {
        // Set before the base status display is created, so that display is told not to show
        // emotes.
        m_CanShowEmote = false;
        m_BodyPartLevelDisplayGO = new List<GameObject>();
        m_BodyPartLevelDisplayed = false;
        
        return StartCoroutine(DisplayLevelBody());
    }

    public override void Hide()
    {
        base.Hide();
        if (m_BodyPartLevelDisplayGO != null)
        {
            foreach (GameObject lGo in m_BodyPartLevelDisplayGO)
            {
                Destroy(lGo);
            }
            m_BodyPartLevelDisplayGO.Clear();
        }
    }

    private IEnumerator DisplayLevelBody()
    {
        // Base Init returns null when the tutorial hides the status. In that case this only waits
        // one frame.
        yield return base.Init();
        yield return m_BodyPartLevelDisplayUI.Load();

        // Put Character Name
        string lCharacterName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
        string lSkinName = MonoSingleton<CharacterProfiles>.Instance.GetCharacterSkin(lCharacterName);
        TActor lActor = TActorHelper.GetCharaterActorByName(lCharacterName, lSkinName);
        TCharacter lCharacter = TCommonItemHelper.GetCharacterByName(lCharacterName);
        if(lActor != null)
        {
            // When no actor matches the character and skin, the name label is left unchanged.
            m_NameLabel.text = Localizer.GetString(LocalizationSection.dino_characters, lActor.displayNameLoc, null);
        }

        TCharacterLevel lCharacterLevel = TCharacterLevelHelper.GetCharacterLevelByCharacterName(lCharacterName);
        // With no level data the screen stops here and the background textures
        // are not loaded.
        if (lCharacterLevel == null)
        {
            m_BodyPartLevelDisplayUI.Dispose();

            m_BodyPartLevelDisplayed = true;
            yield break;
        }

        for (int i = 0; i < lCharacterLevel.bodyParts.Count; ++i)
        {
            if (i < lCharacterLevel.bodyParts.Count)
            {
                // Each widget takes the position of the Transform at the same index, so
                // m_PositionBodyPart needs at least as many entries as the level has body parts.
                GameObject lTempGo = (GameObject)Instantiate(m_BodyPartLevelDisplayUI.target);
                BodyPartLevelDisplay lBodyPartLevel = lTempGo.GetComponent<BodyPartLevelDisplay>();

                TBodyPart lBodyPart = TBodyPartConfigHelper.GetBodyPartById(lCharacterLevel.bodyParts[i]);

                lBodyPartLevel.Init(m_CameraReference, m_PositionBodyPart[i].position, lCharacterName, (EBodyPartType)lBodyPart.bodyPartType);
                m_BodyPartLevelDisplayGO.Add(lTempGo);
            }
        }

        // The template is released once all widgets have been cloned from it.
        m_BodyPartLevelDisplayUI.Dispose();

        // Without an actor, the background color and textures are left as they were.
        if (lActor == null)
        {
            m_BodyPartLevelDisplayed = true;
            yield break;
        }

        Color lColor = TemplateUtils.ToColor(lActor.characterSelectionBgColor);
        m_ColorBg.color = lColor;

        // The character's data info is loaded to reach its selection textures, and it is disposed
        // after both textures are assigned.
        RData dataInfo = ResourcesPaths.GetCharacterDataInfoRdata((ETypeItem)lCharacter.typeItem, lActor);
        yield return dataInfo.Load();

        ActorDataInfo actorInfo = (ActorDataInfo)dataInfo.target;

        yield return actorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.Load();
        m_TrackUITexture.mainTexture = (Texture2D)actorInfo.m_DataTexture.m_TextureCharacterSelectionBackground.target;

        yield return actorInfo.m_DataTexture.m_TextureCharacterSelection.Load();
        m_TextureField.mainTexture = (Texture2D)actorInfo.m_DataTexture.m_TextureCharacterSelection.target;
        actorInfo.m_DataTexture.m_TextureCharacterSelection.Dispose();

        dataInfo.Dispose();

        m_BodyPartLevelDisplayed = true;
    }
}
