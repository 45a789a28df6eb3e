/*
 * Shows up to five recent news entries for the selected game language in a scroll list, together
 * with a dot bar and previous/next arrows. When there are no entries, it toggles the empty-state
 * objects instead. Marketing info passed to InitInfos decides which entry is centred first. Dot
 * clicks, arrow buttons and changes to the list's centre index all go through RefresPosition.
 * RefresPosition keeps m_CurrentIndex in range and keeps the scroll list, dots and arrows in step.
 * Dispose unhooks these handlers and clears the list and the dots.
 */
using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using UnityEngine;
using com.garrarel.dinotrux.news;
using com.garrarel.dinotrux.marketing;
using BelmeZa;
using System.Collections;

public class NewsScreen : UIScreen
{
	public List<GameObject> m_HideAtEmpty;
	public List<GameObject> m_ShowAtEmpty;
    public RData m_Model;
	public UIScrollList m_Scroll;
    public DotScrollBar m_DotScrollBar;
	public UIButton m_NextBtn;
	public UIButton m_PreviousBtn;
	public int m_QuantityToDisplay = 3;
	public System.Action OnCloseClick = () => { };
   
    public float m_ButtonScrollVelocity = 0.1f;

    /// <summary>
    /// The number of entries shown, which bounds every index that RefresPosition accepts.
    /// </summary>
    private int m_MaxQuantity = 0;
	private int m_CurrentIndex = 0;
	private ParentZoneMarketingInfo m_Marketing;

    public override void InitInfos(object a_Infos)
    {
        base.InitInfos(a_Infos);
        // Any other info type leaves m_Marketing unchanged.
        if (a_Infos!= null && a_Infos is ParentZoneMarketingInfo)
        {
            m_Marketing = (ParentZoneMarketingInfo)a_Infos;
        }
    }

    public Coroutine InitDebug(bool a_IsForceEmpty)
    {
        if (a_IsForceEmpty)
        {
            // A null list takes the empty branch in InitInternal.
            return InitInternal(null);
        }

        return Init();
    }

    public Coroutine Init()
    {
        var m_ListNewsContent = TNewsHelper.GetMostRecentNewsInfo(TGameLanguageHelper.SelectedGameLanguage, 5);
        return InitInternal(m_ListNewsContent);
    }

    public Coroutine InitInternal(List<NewsContent> aListNewsContent)
    {
		// Null and empty lists both show the empty state.
		if(aListNewsContent != null && aListNewsContent.Count > 0)
		{
			return StartCoroutine(DisplayScrollList(aListNewsContent));
		}
		else
		{
			return StartCoroutine(DisplayNoNews());
		}
    }

	private IEnumerator DisplayNoNews()
	{
		SetActiveEmpty(true);
		yield break;
	}

	private void SetActiveEmpty(bool aIsEmpty)
	{
		foreach (GameObject go in m_HideAtEmpty)
		{
			go.SetActive(!aIsEmpty);
		}		
		foreach (GameObject go in m_ShowAtEmpty)
		{
			go.SetActive(aIsEmpty);
		}
	}

	private IEnumerator DisplayScrollList(List<NewsContent> aListNewsContent)
	{
		SetActiveEmpty(false);

		List<DataModelScroll> datmodel = new List<DataModelScroll>();
		// Reset here so that, without a matching marketing entry, the list starts on the first
		// entry.
		m_CurrentIndex = 0;
        for (int i = 0; i < aListNewsContent.Count; i++)
        {   
			datmodel.Add(new DataModelScroll(m_Model, aListNewsContent[i])); 
			if(m_Marketing != null && m_Marketing.m_Marketing != null)
			{
				TNews news = (TNews)Singleton<TemplateManager>.Instance.TemplateCache.Get((m_Marketing.m_Marketing as TMarketingNews).news);
				if(news.newsContent.Contains(aListNewsContent[i]))
				{
					// The loop keeps going after a match, so when several entries belong to the
					// marketing news, the last match wins.
					m_CurrentIndex = i;
				}
			}
        }
        
        m_MaxQuantity = aListNewsContent.Count;
		m_Scroll.InitScrollList(m_CurrentIndex, m_QuantityToDisplay, datmodel);
		m_Scroll.OnCenterIndexChanged += OnScrollListCenterIndexChanged;
        // Waits until the dots are built. OnDotClick is subscribed only after that, so earlier dot
        // clicks aren't handled here.
        yield return m_DotScrollBar.Init(m_MaxQuantity, m_CurrentIndex);
        m_DotScrollBar.OnDotClick += OnDotClick;
        RefreshArrows();
	}

	private void OnScrollListCenterIndexChanged(int aIndex)
	{
		// Reached when the list's centre changes. RefresPosition then also calls ScrollTo with
		// that same index.
		RefresPosition(aIndex);
	}

	public void Dispose()
	{
        m_DotScrollBar.Dispose();
        m_DotScrollBar.OnDotClick -= OnDotClick;
        m_Scroll.OnCenterIndexChanged -= OnScrollListCenterIndexChanged;
        m_Scroll.Clear();
	}

	private void OnDotClick(int aIndex)
	{
		RefresPosition(aIndex);
	}

	public void OnNextButtonClick()
	{
		// Targets out of range are dropped by RefresPosition, for example index 3 when only 3
		// entries exist.
		RefresPosition(m_CurrentIndex + 1);
	}

	public void OnPreviousButtonClick()
	{
		RefresPosition(m_CurrentIndex - 1);
	}

	private void RefresPosition(int aNewIndex)
	{
		// The current index is ignored as well as out-of-range ones, so repeated events don't
		// re-scroll or refresh anything.
		if (aNewIndex < m_MaxQuantity && aNewIndex >= 0 && m_CurrentIndex != aNewIndex)
		{
			m_CurrentIndex = aNewIndex;
			m_Scroll.ScrollTo(m_CurrentIndex, m_ButtonScrollVelocity);
			m_DotScrollBar.ChangeIndex(m_CurrentIndex);
			RefreshArrows();
		}
	}
	private void RefreshArrows()
	{
		if (m_PreviousBtn != null)
		{
			m_PreviousBtn.gameObject.SetActive(m_CurrentIndex > 0);
		}
		if (m_NextBtn != null)
		{
			// With 3 entries, index 2 hides Next and index 0 hides Previous.
			m_NextBtn.gameObject.SetActive(m_CurrentIndex < m_MaxQuantity - 1);
		}
	}

	public void OnCloseButtonClick()
	{
		OnCloseClick();
	}
}
