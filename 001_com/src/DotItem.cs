/*
 * Clickable dot that swaps between selected and unselected sprites and reports its id through
 * OnClick.
 */
using UnityEngine;

public class DotItem : MonoBehaviour
{
    /// <summary>
    /// Defaults to an empty lambda, so OnClickButton can invoke it without a null check.
    /// </summary>
    public System.Action<int> OnClick = a => {};
    public UISprite m_SpriteUnselected;
    public UISprite m_SpriteSelected;
    private int m_UniqueId;
    public float m_OffsetPercent = 0.1f;

    public void Init(int aUniqueId)
    {
        m_UniqueId = aUniqueId;
    }

    public int Width
    {
        get { return Mathf.Max(m_SpriteSelected.width, m_SpriteUnselected.width); }
    }

    public int OffsetBetween
    {
        // Example: a 40-pixel dot with 0.1 gives 4; the cast truncates toward zero.
        get { return (int) (Width*m_OffsetPercent); }
    }

    public void SetSelected(bool aIsSelected)
    {
        m_SpriteUnselected.enabled = !aIsSelected;
        m_SpriteSelected.enabled = aIsSelected;
    }

    public void OnClickButton()
    {
        OnClick(m_UniqueId);
    }
}
