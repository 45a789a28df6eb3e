/*
 * Cycles a UISprite through a list of sprite names, moving to the next name each time more than
 * m_Delay seconds have passed and wrapping back to the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoSwitchSpriteUI : MonoBehaviour 
{
	public List<string> m_ListSpriteName;
	public float m_Delay;

	private float m_TotalDeltaTime;
	private UISprite m_UI;
	private bool m_IsReady;
	private int m_CurrentIndex;

	private void OnEnable()
	{
		// With an empty list nothing is reset and no sprite is assigned.
		if ( m_ListSpriteName.Count <= 0 )
		{ return; }

		m_UI = GetComponent<UISprite>();
		m_IsReady = false;
		m_TotalDeltaTime = 0;
		m_CurrentIndex = 0;

		if ( m_UI != null )
		{ 
			m_UI.spriteName = m_ListSpriteName[m_CurrentIndex];
			m_IsReady = true;
		}

	}

	private void Update()
	{
		if ( m_IsReady )
		{
			m_TotalDeltaTime += Time.deltaTime; 
			if ( m_TotalDeltaTime > m_Delay ) 
			{
				// Resetting to zero drops any time beyond m_Delay, so each interval runs slightly
				// longer than m_Delay.
				m_TotalDeltaTime = 0;
				ChangeCurrentIndex();

				if ( m_UI.spriteName == m_ListSpriteName[m_CurrentIndex] )
				{ m_UI.spriteName = m_ListSpriteName[m_CurrentIndex]; }
				else
				{ m_UI.spriteName = m_ListSpriteName[m_CurrentIndex]; }
			}
		}
	}

	private void ChangeCurrentIndex()
	{
		m_CurrentIndex++;
		if ( m_CurrentIndex >= m_ListSpriteName.Count )
		{ m_CurrentIndex = 0; }
	}

}
