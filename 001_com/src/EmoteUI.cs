using UnityEngine;

public class EmoteUI : MonoBehaviour {

    public UISprite m_Background;
    public UISprite m_Icon;

    private Transform m_AnchorInWorld;
    private Transform m_AnchorOffset;
    private Camera m_UICamera;
    private bool m_Initialized;

    /// <summary>
    /// Change visibility of sprite members
    /// </summary>
    /// <param name="aVisible"></param>
    public void SetVisible(bool aVisible)
    {

        if (m_Background != null)
        {
            m_Background.gameObject.SetActive(aVisible);
        }
        if (m_Icon != null)
        {
            m_Icon.gameObject.SetActive(aVisible);
        }
    }
    /// <summary>
    /// Initialize emote
    /// </summary>
    /// <param name="aUICamera">UI camera</param>
    /// <param name="aAnchorInWorld">Focus anchor</param>
    /// <param name="aAnchorOffset">Emotion object anchor</param>
    /// <param name="aOffset">Additionnal vertical offset</param>
    public void Init(Camera aUICamera, Transform aAnchorInWorld, Transform aAnchorOffset, Vector3 aOffset)
    {
        m_UICamera = aUICamera;
        m_AnchorInWorld = aAnchorInWorld;
        m_AnchorOffset = aAnchorOffset;
        m_Initialized = true;
        // Emotes start hidden, so an icon must be set and SetVisible(true) called before one
        // shows.
        SetVisible(false);
    }

    /// <summary>
    /// Sets emote icon
    /// Icon must be an atlas icon name
    /// </summary>
    /// <param name="aIcon">Emote icon</param>
    public void SetIcon(string aIcon)
    {
        if (m_Icon != null)
        {
            m_Icon.spriteName = aIcon;
        }
    }

    void Update () {
        if (m_Initialized)
        {
            // When the anchor is destroyed the emote simply stops moving and stays in place.
            if (m_AnchorInWorld == null)
            {
                return;
            }

            Vector3 emotePos = m_UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(m_AnchorInWorld.position));
            if(m_AnchorOffset != null)
                emotePos.y = m_UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(m_AnchorOffset.position)).y;
            emotePos.z = 0;
            transform.position = emotePos;
        }
    }
}
