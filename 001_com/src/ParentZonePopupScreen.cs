/*
 * A parent check popup. It picks m_QuantityQuestion random numbers, shows them as localized
 * question text and builds the matching localized answer text. Both strings are built by appending
 * each number to the current text. A ten-button group lets the user tap numbers, and each tap is
 * appended to the answer label. When the tap count reaches the question count, the callback
 * receives whether the typed text equals the expected text, and the popup closes. Cancel reports
 * false. InitInfos expects an object array holding the callback and then its parameter array.
 */
using System;
using System.Text;
using BelmeZa;
using UnityEngine;

public class ParentZonePopupScreen : PopupScreen
{
    //--------------
    // Inspector Variables
    //--------------
    public UILabel m_TitleLabel;
    public UILabel m_SubTitleLabel;
    public UILabel m_QuestionLabel;
    public UILabel m_AnswerLabel;
    public ParentZoneButtonGroup m_ParentZoneButtonGroup;

    //--------------
    // Main Variables
    //--------------
    public int m_QuantityQuestion = 4;
    public int m_QuantityAnswer = 0;
    public string m_AnswerRequested;

    //--------------
    // Local Variables
    //--------------
    private Action<bool, object[]> m_Callback;
    private object[] m_Params;

    //--------------
    // Implementation
    //--------------
    public override void InitInfos(object a_Infos)
    {
        object[] aInfoList = (object[])a_Infos;

        m_Callback = (Action<bool, object[]>)aInfoList[0];
        m_Params = (object[])aInfoList[1];

        // The tap count restarts at zero for each new question.
        m_QuantityAnswer = 0;
        CreateQuestion();
        m_ParentZoneButtonGroup.OnClick += OnButtonGroupClick;
        // Ten buttons are created, with ids 0 to 9.
        m_ParentZoneButtonGroup.Init(10);
    }

    private void CreateQuestion()
    {
        for (int vIndex = 0; vIndex < m_QuantityQuestion; ++vIndex)
        {
            // The int overload of Random.Range excludes the upper bound, so each value is 0 to 8.
            int vQuestionNumber = UnityEngine.Random.Range(0, 9);

            m_QuestionLabel.text = CreateQuestionText(m_QuestionLabel.text, vQuestionNumber);
            m_AnswerRequested = CreateAnswerText(m_AnswerRequested, vQuestionNumber);
        }
    }

    private void OnButtonGroupClick(int aNumber)
    {
        AddNumberToDisplay(aNumber);
    }

    public void OnClickCancel()
    {
        if (m_Callback != null)
        {
            m_Callback.Invoke(false, m_Params);
        }

        OnClickClose();
    }

    private string CreateAnswerText(string aBaseString, int aNumber)
    {
        string vNewString = aBaseString;

        string vId = LocalizationContent_ParentZone.PARENT_ANSWER_PREFIX + aNumber.ToString();

        // Seperator
        if (!string.IsNullOrEmpty(vNewString))
        {
            // Separators go only between entries, so three numbers give n1, separator, n2,
            // separator, n3.
            vNewString += Localizer.GetString(LocalizationContent_ParentZone.PARENT_ANSWER_SEPARATOR, null); ;
        }

        // Number
        vNewString += Localizer.GetString(LocalizationSection.dino_parent, vId, null);

        return vNewString;
    }

    private string CreateQuestionText(string aBaseString, int aNumber)
    {
        string vNewString = aBaseString;

        string vId = LocalizationContent_ParentZone.PARENT_QUESTION_PREFIX + aNumber.ToString();

        // Seperator
        if (!string.IsNullOrEmpty(vNewString))
        {
            // Same rule as the answer text: there is no separator before the first entry.
            vNewString += Localizer.GetString(LocalizationContent_ParentZone.PARENT_QUESTION_SEPARATOR, null); ;
        }

        // Number
        vNewString += Localizer.GetString(LocalizationSection.dino_parent, vId, null);

        return vNewString;
    }
    
    private void AddNumberToDisplay(int aNumber)
    {
        ++m_QuantityAnswer;
        
        // Uses CreateAnswerText so the typed text has the same format as m_AnswerRequested.
        m_AnswerLabel.text = CreateAnswerText(m_AnswerLabel.text, aNumber);

        if (m_QuantityAnswer >= m_QuantityQuestion)
        {
            if (m_Callback != null)
            {
                // This is exact string equality, so the order of the numbers and the separators
                // must match the expected text.
                m_Callback.Invoke(m_AnswerRequested == m_AnswerLabel.text, m_Params);
            }

            OnClickClose();
        }
    }
}
