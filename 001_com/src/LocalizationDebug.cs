/*
 * Lets a tester pick a localization section from a one-column grid, type an entry id, and show the
 * string Localizer returns for that pair. Init fills the section arrays before setting the ready
 * flag, and OnGUI draws nothing until that flag is set.
 */
using UnityEngine;

using System.Collections.Generic;

using BelmeZa;

public class LocalizationDebug : SceneStarterBase 
{
	//
	// Members values
	//

	// Localization part
	public LocalizationSection m_CurrentSection = LocalizationSection.dino_ui;
	private int m_SectionIndex = 0;

	/// <summary>
	/// Holds the section enum values at the same indexes as m_SectionArray, so the grid's selected
	/// index picks the matching enum value.
	/// </summary>
	private LocalizationSection[] m_SectionList;
	private string[] m_SectionArray;

	private string m_DisplayText = string.Empty;
	public string m_LocalizationName = LocalizationContent_UI.IMAGE_STREAMING_SHOP_TITLE.m_LocalizationId;

	// Related to the start of the scene
	private bool m_IsReady = false;

	//
	// Overrided methods
	//

	protected override void Init()
	{
		CreateSection();

		// Everything is going fine
		m_IsReady = true;

		// Looks up the default entry once at start-up so the result label is not empty.
		SelectText();
	}

	//
	// Member methods
	//

	private void CreateSection()
	{
		m_SectionList = (LocalizationSection[])System.Enum.GetValues(typeof(LocalizationSection));
		List<string> tmpList = new List<string>();
		for (int i = 0; i < m_SectionList.Length; i++)
		{
			tmpList.Add(m_SectionList[i].ToString());
		}
		m_SectionArray = tmpList.ToArray();
	}

	private void OnGUI()
	{
		if (m_IsReady)
		{
			// The box is 20 pixels tall for each section, so it fits the list of section names.
			Rect box = new Rect(130F, 100F, 150F, m_SectionArray.Length * 20);
			GUI.Box(box, string.Empty);
			m_SectionIndex = GUI.SelectionGrid(box, m_SectionIndex, m_SectionArray, 1);


			m_LocalizationName = GUI.TextField(new Rect(290F, 100F, 200f, 20F), m_LocalizationName);
			
			if (GUI.Button(new Rect(500F, 100F, 150F, 30F), "Display"))
			{
				SelectText();
			}

			GUI.Label(new Rect(400F, 140F, 150F, 20F), "Result :" + m_DisplayText);
		}
	}

	
	private void SelectText()
	{
		// Looks up the entry typed in the text field for the selected section; the third argument
		// is passed as null.
		m_DisplayText = Localizer.GetString(m_SectionList[m_SectionIndex], m_LocalizationName, null);
    }
}
