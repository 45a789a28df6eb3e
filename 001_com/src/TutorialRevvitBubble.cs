/*
 * Shows or hides its GameObject, setting the label text on show when a label is assigned.
 */
using UnityEngine;

public class TutorialRevvitBubble : MonoBehaviour
{
	public UILabel m_Message;

	public void ShowMessage(string aString)
	{
		gameObject.SetActive(true);
		if (m_Message != null)
		{
			m_Message.text = aString;	
		}
	}
	
	public void HideMessage()
	{
		gameObject.SetActive(false);
	}
}
