/*
 * On Start, fills the UILabel on the same object with the text Localizer returns for m_Section and
 * m_ID, upper-cased when m_ToUpperCase is set.
 */
using UnityEngine;

public class LabelLocalizer : MonoBehaviour
{
    public LocalizationSection m_Section;
    public string m_ID;
    public bool m_ToUpperCase;

    // Use this for initialization
    void Start ()
    {
        UILabel lLabel = GetComponent<UILabel>();
        // With no UILabel, nothing is set: a warning naming the id is logged and the method
        // returns.
        if (lLabel == null)
        {
            Debug.LogWarning("Problem occured with localized string : " + m_ID);
            return;
        }
        if (m_ToUpperCase)
        {
            lLabel.text = Localizer.GetString(m_Section, m_ID).ToUpper();
        }
        else
        {
            lLabel.text = Localizer.GetString(m_Section, m_ID);
        }
    }
}
