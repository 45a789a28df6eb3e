using UnityEngine;
using System;
using System.Text;
using BelmeZa;
using UniExtensions;

/// <summary>
/// One numbered button in the parent-zone grid. Init stores its id and sets its label to the
/// localized entry for that id. A click reports the id through OnClick. Width, Height and
/// OffsetBetween come from the sprite and are used by the group for layout.
/// </summary>
public class ParentZoneButtonItem : MonoBehaviour
{
    //--------------
    // Inspector Variables
    //--------------
    public UISprite m_SpriteButton;
    public UILabel m_LabelText;
    /// <summary>
    /// Gap between buttons as a fraction of the sprite width.
    /// </summary>
    public float m_OffsetPercent = 0.1f;

    //--------------
    // Main Variables
    //--------------
    public Action<int> OnClick = (aIndex) => { };

    //--------------
    // Local Variables
    //--------------
    private int m_UniqueId;

    //--------------
    // Properties
    //--------------
    public int Width
    {
        get { return m_SpriteButton.width; }
    }

    public int Height
    {
        get { return m_SpriteButton.height; }
    }

    public int OffsetBetween
    {
        // Example: width 100 with 0.1 gives 10; the cast truncates, so width 95 gives 9.
        get { return (int)(Width * m_OffsetPercent); }
    }

    //--------------
    // Implementation
    //--------------
    public void Init(int aUniqueId)
    {
        m_UniqueId = aUniqueId;
        
        // The key is the answer prefix plus the id, so id 3 shows the same localized text that
        // CreateAnswerText uses for the number 3.
        string vId = LocalizationContent_ParentZone.PARENT_ANSWER_PREFIX + m_UniqueId.ToString();
        
        m_LabelText.text = Localizer.GetString(LocalizationSection.dino_parent, vId, null);
    }
    
    public void OnClickButton()
    {
        // Reports the id set by Init, not a position in the grid.
        OnClick(m_UniqueId);
    }
}
