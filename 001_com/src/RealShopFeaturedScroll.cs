/*
 * Row showing one featured shop item. On unpool it reads its RealShopFeaturedScrollInfo, sets the
 * title and downloads the thumbnail while the loading icon shows; a click forwards the item and
 * its type to the base class routing.
 */
using System.Collections;
using com.garrarel.dinotrux.shop.realshop;
using UnityEngine;

public class RealShopFeaturedScroll : RealShopBaseScroll
{
	public UILabel m_TitleLable;

	public UITexture m_TextureField;

	public GameObject m_LoadingIcon;

	private RealShopFeaturedScrollInfo m_Info;

	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);
		m_Info = (RealShopFeaturedScrollInfo)a_DataModel;
		StartCoroutine(LoadTexture());
	}

	public override void OnPool()
	{
		base.OnPool();
		// Clears the old thumbnail so a reused row does not show it while the new download runs.
		m_TextureField.mainTexture = null;
		m_Info = null;
	}

	private IEnumerator LoadTexture()
	{
		m_LoadingIcon.SetActive(value: true);
		if (m_TitleLable != null)
		{
			m_TitleLable.text = m_Info.m_Content.displayText;
		}
		if (!string.IsNullOrEmpty(m_Info.m_Content.urlThumbnail))
		{
			WWW www = new WWW(m_Info.m_Content.urlThumbnail);
			yield return www;
			m_TextureField.mainTexture = www.texture;
		}
		m_LoadingIcon.SetActive(value: false);
	}

	public void OnNewsClick()
	{
		ClickRealShopContent(m_Info.m_Content, m_Info.m_RealShopContentType);
	}
}
