/*
 * Shop list screen that asks TRealShopHelper for the ordered content of one type and builds scroll
 * rows from it, or switches to the empty-state objects when there is nothing. Featured items get
 * one row each, then normal items are paired two per row, with a final half row for an odd count.
 * If the current marketing entry is a video, the row holding its content becomes the starting row
 * of the list. The row prefab used depends on whether the type is SHOP or image/video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using com.garrarel.dinotrux.marketing;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.shop.realshop;

public class RealShopScreen : UIScreen
{
	/// <summary>
	/// Starts as an empty delegate so OnCloseButtonClick can invoke it without a null check.
	/// </summary>
	public System.Action OnCloseClick = delegate
	{
	};

	public List<GameObject> m_HideAtEmpty;

	public List<GameObject> m_ShowAtEmpty;

	public RData m_ModelShopFeatured;

	public RData m_ModelShopNormal;

	public RData m_ModelVideoimageFeatured;

	public RData m_ModelVideoimageNormal;

	public UIScrollList m_Scroll;

	public int m_QuantityToDisplay;

	public RealShopHeaderHandler m_Header;

	/// <summary>
	/// Sets the header, which Init does not; a_IsForceEmpty passes null content to force the empty
	/// state.
	/// </summary>
	public void InitDebug(ERealShopContentType aContentType, bool a_IsForceEmpty)
	{
		m_Header.SetHeader(aContentType);
		if (a_IsForceEmpty)
		{
			InitInternal(aContentType, null);
		}
		else
		{
			Init(aContentType);
		}
	}

	public void Init(ERealShopContentType aContentType, List<RealShopDinotruxFilter> aDinotruxFilter = null)
	{
		InitInternal(aContentType, TRealShopHelper.GetRealShopContentOrdered(aContentType, TGameLanguageHelper.SelectedGameLanguage, aDinotruxFilter));
	}

	private void InitInternal(ERealShopContentType aContentType, RealShopContentInfo a_ContentInfo)
	{
		// Null content and two empty lists both lead to the empty state.
		if (a_ContentInfo != null && (a_ContentInfo.m_ListFeatured.Count > 0 || a_ContentInfo.m_ListNormal.Count > 0))
		{
			DisplayScrollList(aContentType, a_ContentInfo);
		}
		else
		{
			DisplayNoNews();
		}
	}

	private void DisplayNoNews()
	{
		SetActiveEmpty(aIsEmpty: true);
	}

	private void SetActiveEmpty(bool aIsEmpty)
	{
		foreach (GameObject hiddenWhenEmpty in m_HideAtEmpty)
		{
			hiddenWhenEmpty.SetActive(!aIsEmpty);
		}
		foreach (GameObject shownWhenEmpty in m_ShowAtEmpty)
		{
			shownWhenEmpty.SetActive(aIsEmpty);
		}
	}

	private void DisplayScrollList(ERealShopContentType aContentType, RealShopContentInfo aContentInfo)
	{
		SetActiveEmpty(aIsEmpty: false);
		// Stays 0 unless a row holds the marketing video's content; with several matches the last
		// one wins.
		int initRow = 0;
		// row counts rows, not items: one row per featured item and one row per pair of normal
		// items.
		int row = 0;
		List<DataModelScroll> rowModels = new List<DataModelScroll>();
		TMarketingBase marketing = MarketingInfo.Marketing;
		foreach (RealShopContent featuredContent in aContentInfo.m_ListFeatured)
		{
			RealShopFeaturedScrollInfo realShopFeaturedScrollInfo = new RealShopFeaturedScrollInfo();
			realShopFeaturedScrollInfo.m_Content = featuredContent;
			realShopFeaturedScrollInfo.m_RealShopContentType = aContentType;
			rowModels.Add(new DataModelScroll(GetFeaturedModel(aContentType), realShopFeaturedScrollInfo));
			if (marketing != null && marketing is TMarketingVideo)
			{
				// The marketing video id is looked up in the template cache and cast to TRealShop.
				TRealShop videoShop = (TRealShop)TemplateManager.Instance.TemplateCache.Get(((TMarketingVideo)marketing).video);
				if (videoShop.realShopContents.Contains(featuredContent))
				{
					initRow = row;
				}
			}
			row++;
		}
		// Holds a half-built normal row: created on the first item of a pair and cleared after the
		// second is added.
		RealShopNormalScrollInfo realShopNormalScrollInfo = null;
		foreach (RealShopContent normalContent in aContentInfo.m_ListNormal)
		{
			if (realShopNormalScrollInfo == null)
			{
				realShopNormalScrollInfo = new RealShopNormalScrollInfo();
				realShopNormalScrollInfo.m_ContentA = normalContent;
				realShopNormalScrollInfo.m_RealShopContentType = aContentType;
				if (marketing != null && marketing is TMarketingVideo)
				{
					TRealShop videoShop = (TRealShop)TemplateManager.Instance.TemplateCache.Get(((TMarketingVideo)marketing).video);
					if (videoShop.realShopContents.Contains(normalContent))
					{
						initRow = row;
					}
				}
				// The row is not added yet and row is not advanced, so a match here still records
				// this row's number.
				continue;
			}
			realShopNormalScrollInfo.m_ContentB = normalContent;
			rowModels.Add(new DataModelScroll(GetNormalModel(aContentType), realShopNormalScrollInfo));
			if (marketing != null && marketing is TMarketingVideo)
			{
				TRealShop videoShop = (TRealShop)TemplateManager.Instance.TemplateCache.Get(((TMarketingVideo)marketing).video);
				if (videoShop.realShopContents.Contains(normalContent))
				{
					initRow = row;
				}
			}
			row++;
			realShopNormalScrollInfo = null;
		}
		// Flushes an odd last item as a row with only ContentA; e.g. 2 featured and 5 normal items
		// give rows 0 and 1 featured, rows 2 and 3 as pairs, and row 4 holding the fifth item
		// alone.
		if (realShopNormalScrollInfo != null)
		{
			rowModels.Add(new DataModelScroll(GetNormalModel(aContentType), realShopNormalScrollInfo));
			realShopNormalScrollInfo = null;
		}
		m_Scroll.InitScrollList(initRow, m_QuantityToDisplay, rowModels);
	}

	/// <summary>
	/// Every type other than SHOP shares the video/image prefabs.
	/// </summary>
	private RData GetNormalModel(ERealShopContentType aContentType)
	{
		if (aContentType == ERealShopContentType.SHOP)
		{
			return m_ModelShopNormal;
		}
		return m_ModelVideoimageNormal;
	}

	private RData GetFeaturedModel(ERealShopContentType aContentType)
	{
		if (aContentType == ERealShopContentType.SHOP)
		{
			return m_ModelShopFeatured;
		}
		return m_ModelVideoimageFeatured;
	}

	public void Dispose()
	{
	}

	public void OnCloseButtonClick()
	{
		OnCloseClick();
	}
}
