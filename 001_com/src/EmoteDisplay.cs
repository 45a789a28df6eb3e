/*
 * Shows an emote bubble, a background plus an emote sprite, that fades in and out through a tween
 * and follows a target object on screen while it is visible. Show enables both sprites and plays
 * "EmoteIn", Hide plays "EmoteOut", and EmoteOutDone turns the sprites off again.
 */
using UnityEngine;

public class EmoteDisplay : MonoBehaviour
{
    public UISprite m_Background;
    public UISprite m_Emote;
    public GameObject m_TargetGameObject;
    public UIRoot m_UIRoot;
    public AllalorTween m_Tween;
    public bool m_CanShowEmote = true;

    /// <summary>
    /// Does nothing while m_CanShowEmote is false. Hide uses the m_Tween assigned here, so Show
    /// must have run first.
    /// </summary>
    public void Show(GameObject aTarget = null)
    {
        if (m_CanShowEmote)
        {
            m_Tween = GetComponent<AllalorTween>();
            m_UIRoot = GetComponentInParent<UIRoot>();

            m_TargetGameObject = aTarget;
            m_Background.gameObject.SetActive(true);
            m_Emote.gameObject.SetActive(true);

            m_Tween.StopAll();
            m_Tween.Play("EmoteIn");
        }
    }

    public void Hide()
    {
        m_Tween.StopAll();
        m_Tween.Play("EmoteOut");
    }

    public void EmoteOutDone()
    {
        if (m_Background != null)
        {
            m_Background.gameObject.SetActive(false);
        }

        if (m_Emote != null)
        {
            m_Emote.gameObject.SetActive(false);
        }
    }

    public void SetEmote(string aEmote)
    {
        if (m_CanShowEmote && m_Emote != null)
        {
            m_Emote.spriteName = aEmote;
        }
    }

    void Update()
    {
        // Following stops once EmoteOutDone hides the background, so the bubble stays where it
        // last was.
        if (m_TargetGameObject != null && m_Background.gameObject.activeSelf)
        {
            Vector3 lScreenPosition = UIScreenPosition.GetScreenPosition(m_UIRoot, m_TargetGameObject.transform.position);

            transform.localPosition = lScreenPosition;
        }
    }
}
