/*
 * Tutorial overlay screen that shows text on a background panel or in one of two side bubbles,
 * toggles an input blocker and keeps a glow sprite over a world object. Each frame Update shows
 * the TutorialManager's current tutorial and step IDs when debugging is on, and repositions the
 * glow.
 */
using UnityEngine;
using BelmeZa;

public class TutorialUI : UIScreen
{
	public bool m_ShowDebugInfo = false;
	public GameObject m_TutorialDebug;
	public UILabel m_TutorialNameDebug;
	public UILabel m_TutorialStepNameDebug;
	
	public Camera m_UICamera;
	public UISprite m_Background;
	public UILabel m_MessageLabel;
	public UISprite m_Blocker;
	
	public GameObject m_RevvitAnchor;
	
	public GameObject m_TextBubble;
	public TutorialRevvitBubble	m_RevvitBubbleRight;
    public TutorialRevvitBubble m_RevvitBubbleLeft;

    public GameObject m_Bubble;
    public UISprite m_BubbleSprite;
    public GameObject m_BubbleAnchor;

    private GameObject m_GlowAnchor;
    public GameObject m_Glow;
	
	public void ShowMessage(string aMessage)
	{
		m_Background.gameObject.SetActive(true);
		m_MessageLabel.gameObject.SetActive(true);
		m_MessageLabel.text = aMessage;
	}
	
	public void HideMessage()
	{
		m_Background.gameObject.SetActive(false);
		m_MessageLabel.gameObject.SetActive(false);
		m_MessageLabel.text = string.Empty;
		
		// Hiding the main message also clears both side bubbles, so one call removes every
		// tutorial text.
		m_RevvitBubbleLeft.HideMessage();
		m_RevvitBubbleRight.HideMessage();
	}
	
	public void ShowBlocker()
	{
		if(m_Blocker != null)
			m_Blocker.gameObject.SetActive(true);
	}
	
	public void HideBlocker()
	{
		if(m_Blocker != null)
			m_Blocker.gameObject.SetActive(false);
	}
	
	public GameObject RevvitAnchor{
		get{
			return m_RevvitAnchor;	
		}
	}

    public void ShowMessageLeft(string aMessage)
    {
        // Hides the opposite bubble before showing this one, so text appears on one side at a
        // time.
        m_RevvitBubbleRight.HideMessage();
        m_RevvitBubbleLeft.ShowMessage(aMessage);
    }

    public void ShowMessageRight(string aMessage)
    {
        m_RevvitBubbleLeft.HideMessage();
        m_RevvitBubbleRight.ShowMessage(aMessage);
    }


	public void Update()
	{
        if (m_ShowDebugInfo == true && m_TutorialNameDebug != null && m_TutorialStepNameDebug != null && m_TutorialDebug != null)
        {
			// If the TutorialManager does not exist yet, the panel keeps its current state; it
			// shows only when both IDs are non-empty.
			if(MonoSingleton<TutorialManager>.IsInstantiated == true)
			{
				string tutorialId = MonoSingleton<TutorialManager>.Instance.CurrentTutorialId;
				string tutorialStepId = MonoSingleton<TutorialManager>.Instance.CurrentTutorialStepId;
				
				if (string.IsNullOrEmpty(tutorialId) == false && string.IsNullOrEmpty(tutorialStepId) == false)
	            {
					m_TutorialDebug.SetActive(true);
	                m_TutorialNameDebug.text = tutorialId;
	                m_TutorialStepNameDebug.text = tutorialStepId;
	            
				}
	            else
	            {
					m_TutorialDebug.SetActive(false);
	            }
			}
        }
        else if (m_ShowDebugInfo == false && m_TutorialDebug != null && m_TutorialDebug.activeSelf == true)
        {
            // Reached only with debugging off. If debugging is on but a reference is missing,
            // neither branch runs.
            m_TutorialDebug.SetActive(false);
        }

        // Glow Anchor Update
        if (m_Glow != null && m_GlowAnchor != null && m_Glow.activeSelf == true)
        {
            // The anchor's main-camera viewport position is mapped into the UI camera's world
            // space, so an anchor centred on screen at viewport (0.5, 0.5) puts the glow at the
            // centre of the UI camera's view. The depth is then forced to 0.
            Vector3 pos = m_UICamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(m_GlowAnchor.transform.position));
            pos.z = 0.0f;
            m_Glow.transform.position = pos;
        }
		
	}

    public void ShowGlow(GameObject aAnchor)
    {
        // m_GlowAnchor is private and set only here, so the glow follows nothing until ShowGlow
        // runs. HideGlow keeps the anchor.
        m_GlowAnchor = aAnchor;
        m_Glow.SetActive(true);
    }

    public void HideGlow()
    {
        m_Glow.SetActive(false);
    }
}
