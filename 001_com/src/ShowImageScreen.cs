/*
 * Full-screen viewer that pages through all items of a content type, featured first then normal,
 * downloading each item's click URL as a texture. Init finds the clicked item's index, hides the
 * arrows when there is at most one item and starts the DisplayImage coroutine by name. Next and
 * previous stop that coroutine, wrap the index around and start it again, and closing stops it
 * before hiding the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.shop.realshop;
using BelmeZa;

public class ShowImageScreen : UIScreen
{
	public UITexture m_ImageTexture;

	public List<GameObject> m_ArrowHide;

	public GameObject m_LoadingIcon;

	private int m_CurrentIndex;

	private List<RealShopContent> m_ListItem;

	public Coroutine Init(RealShopContent aContent, ERealShopContentType aContentType)
	{
		RealShopContentInfo realShopContentOrdered = TRealShopHelper.GetRealShopContentOrdered(aContentType, Localizer.CurrentLanguage, null);
		m_ListItem = new List<RealShopContent>();
		m_ListItem.AddRange(realShopContentOrdered.m_ListFeatured);
		m_ListItem.AddRange(realShopContentOrdered.m_ListNormal);
		m_CurrentIndex = 0;
		for (int i = 0; i < m_ListItem.Count; i++)
		{
			// No break, so the last equal entry wins; if none matches the viewer opens at index 0.
			if (m_ListItem[i] == aContent)
			{
				m_CurrentIndex = i;
			}
		}
		foreach (GameObject item in m_ArrowHide)
		{
			item.SetActive(m_ListItem.Count > 1);
		}
		// Started by name so StopCoroutine with the same name can cancel a pending download.
		return StartCoroutine("DisplayImage");
	}

	private IEnumerator DisplayImage()
	{
		m_LoadingIcon.SetActive(value: true);
		if (!string.IsNullOrEmpty(m_ListItem[m_CurrentIndex].urlLoadAtClick))
		{
			WWW www = new WWW(m_ListItem[m_CurrentIndex].urlLoadAtClick);
			yield return www;
			m_ImageTexture.mainTexture = www.texture;
		}
		m_LoadingIcon.SetActive(value: false);
	}

	public void OnNextButtonClick()
	{
		RefresPosition(m_CurrentIndex + 1);
	}

	public void OnPreviousButtonClick()
	{
		RefresPosition(m_CurrentIndex - 1);
	}

	private void RefresPosition(int aNewIndex)
	{
		StopCoroutine("DisplayImage");
		m_CurrentIndex = aNewIndex;
		// With 3 items, next from index 2 goes to 0 and previous from 0 goes to 2.
		if (m_CurrentIndex >= m_ListItem.Count)
		{
			m_CurrentIndex = 0;
		}
		if (m_CurrentIndex < 0)
		{
			m_CurrentIndex = m_ListItem.Count - 1;
		}
		StartCoroutine("DisplayImage");
	}

	public void OnCloseButtonClick()
	{
		StopCoroutine("DisplayImage");
		ScreenManager.Instance.HideScreen(this);
	}
}
