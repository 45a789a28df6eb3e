/*
 * Each frame, adds m_Speed to the x of the UITexture's uvRect so the texture scrolls sideways; the
 * step is per frame, so scroll speed follows frame rate.
 */
using UnityEngine;

public class LoaderFeedbackForeground : MonoBehaviour
{
    public float m_Speed = 0.03f;

    UITexture m_Texture;
    // Use this for initialization
    void Start()
    {
        m_Texture = GetComponent<UITexture>();
    }

    void Update()
    {
        if (m_Texture != null)
        {
            var lRect = m_Texture.uvRect;
            lRect.x += m_Speed;
            m_Texture.uvRect = lRect;
        }
    }
}
