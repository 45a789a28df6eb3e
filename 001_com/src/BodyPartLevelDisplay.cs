/*
 * Places a body-part panel on a given camera and fills it in. The icon loads in a coroutine and
 * appears later, while the level is read from the character profiles and set during Init.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;

public class BodyPartLevelDisplay : MonoBehaviour
{
    public UITexture m_IconBodyPart;
    public UIRect m_Background;
    public ProgressCharacterPart m_Progress;
    public UIPanel m_Panel;

    public virtual void Init(Camera aCamera, Vector3 aPosition, string aCharacterName, EBodyPartType aBodyPartType)
    {
        m_Panel.mCam = aCamera;
        m_Background.transform.position = aPosition;
        StartCoroutine(SetIconStatus(aBodyPartType, aCharacterName));
        SetLevelProgression(aCharacterName, aBodyPartType);
    }

    private IEnumerator SetIconStatus(EBodyPartType aBodyPartType , string aCharacterName)
    {
        var toLoad = TBodyPartConfigHelper.GetRDataIconByType(aCharacterName,aBodyPartType);
        yield return toLoad.Load();
        m_IconBodyPart.mainTexture = (Texture2D)toLoad.target;
        // The texture is assigned before the loader is disposed.
        toLoad.Dispose();
    }

    private void SetLevelProgression(string aCharacterName,EBodyPartType aBodyPartType)
    {
        // Body parts are keyed by the enum's integer value as text, so a value of 2 is looked up
        // as "2".
        int bodyPartlevel = MonoSingleton<CharacterProfiles>.Instance.GetCharacterBodyPartLevel(aCharacterName, ((int)aBodyPartType).ToString());
        m_Progress.SetCurrentLevel(bodyPartlevel);
    }
}
