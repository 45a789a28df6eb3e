/*
 * Holds one selectable item's display state. Assigning IsSelected raises OnIsSelectedToggle only
 * when the value changes, whereas writing m_IsSelected directly raises nothing.
 */
using UnityEngine;
using System;
using BelmeZa;

public class ItemSelectionDataContent
{
	public string m_UniqueName;
	public RData m_IconRData;
	
	/// <summary>
	/// The empty default handler lets the event be invoked with no subscribers.
	/// </summary>
	public event Action OnIsSelectedToggle = () =>{};
	
	public bool IsSelected
	{ 
		set 
		{ 
			var previousIsEmpty = m_IsSelected;

			m_IsSelected = value; 
			
			if ( previousIsEmpty != m_IsSelected )
				OnIsSelectedToggle();
		} 
		get { return m_IsSelected; } 
	}

	public bool m_IsSelected;
	public bool m_IsNoSelectionOption;
	public bool m_IsComingSoon;
	public Action<string, ItemSelectionDataContent> m_CallbackClick;
	public bool m_IsUnlocked;
	public ETypeItem m_TypeItem;
	public bool m_ActiveGlow;
}
