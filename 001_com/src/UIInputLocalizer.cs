/*
 * On Start, fills the sibling UIInput's default text with the localized string for the inherited
 * section and id, uppercased when m_ToUpperCase is set.
 */
using UnityEngine;


public class UIInputLocalizer : LabelLocalizer
{
    void Start()
    {
        UIInput input = GetComponent<UIInput>();
        if (input == null)
        {
            Debug.LogWarning("Problem occured with localized string : " + m_ID);
            return;
        }

        if (m_ToUpperCase)
        {
            input.defaultText = Localizer.GetString(m_Section, m_ID).ToUpper();
        }
        else
        {
            input.defaultText = Localizer.GetString(m_Section, m_ID);
        }
    }
}
