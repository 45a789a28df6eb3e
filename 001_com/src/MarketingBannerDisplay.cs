/*
 * Runs a rotating marketing ticker. Start gathers five marketing template types into one list,
 * sorts it by displayOrder, and keeps only items that are running now and have content in the
 * selected language, downloading banner images first. The first kept item's container slides in.
 * Each finished slide returns that container to its pool, waits, then brings in the next item in
 * turn while the old container slides out. Text items use pooled UILabel containers and banner
 * items use pooled UITexture containers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.marketing;
using allalor.common.patterns;

public class MarketingBannerDisplay : MonoBehaviour
{
    /// <summary>
    /// Raised with the shown item when the banner is clicked; the empty default handler lets it be
    /// invoked with no subscribers.
    /// </summary>
    public event System.Action<TMarketingBase> OnBannerItemClick = (a)=>{};

	enum MarketingContentType { Text, Banner, None }

    /// <summary>
    /// Container pools: an entry is taken from the front when shown and appended back when its
    /// entrance slide finishes.
    /// </summary>
    public List<UILabel> m_MessageLabels = new List<UILabel>();
    public List<UITexture> m_MessageBanners = new List<UITexture>();

    //authoring values
    public UISprite m_Background; 

    //runtime values
    private GameObject m_CurrentMsgContainer;
    /// <summary>
    /// Index into m_MarketingItems of the item on screen; it wraps to 0 after the last.
    /// </summary>
    private int m_CurrentItemIndex;
    /// <summary>
    /// Set only when at least one item was kept, so OnBannerClick does nothing on an empty ticker.
    /// </summary>
    private bool m_Ready;
    /// <summary>
    /// True from the start of a slide-in until OnMoveCompleted, and blocks clicks meanwhile.
    /// </summary>
    private bool m_Moving;

    //runtime data
    List<TMarketingBase> m_AllMarketingItems = new List<TMarketingBase>();
    /// <summary>
    /// Items that passed the date, language and content checks, in display order; the rotation
    /// walks this list.
    /// </summary>
    List<TMarketingBase> m_MarketingItems = new List<TMarketingBase>();

    Dictionary<string, Texture2D> m_MarketingBannerTexture = new Dictionary<string, Texture2D>();

    public IEnumerator Start()
    {
        List<TMarketingCharacter> characters = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TMarketingCharacter>();
        foreach (TMarketingBase item in characters)
        {
            m_AllMarketingItems.Add(item);
        }

        List<TMarketingInAppPurchase> inAppPurchases = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TMarketingInAppPurchase>();
        foreach (TMarketingBase item in inAppPurchases)
        {
            m_AllMarketingItems.Add(item);
        }

        List<TMarketingMessage> messages = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TMarketingMessage>();
        foreach (TMarketingBase item in messages)
        {
            m_AllMarketingItems.Add(item);
        }

        List<TMarketingVideo> videos = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TMarketingVideo>();
        foreach (TMarketingBase item in videos)
        {
            m_AllMarketingItems.Add(item);
        }

        List<TMarketingNews> news = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TMarketingNews>();
        foreach (TMarketingBase item in news) 
        {
            m_AllMarketingItems.Add(item);
        }

        //reordering  
        m_AllMarketingItems.Sort(new System.Comparison<TMarketingBase>(MarketingItemOrderSort));

        // An item is kept when its start date has passed, its end date has not, and it has content
        // for the selected language; content with neither text nor banner URL is dropped.
        foreach (TMarketingBase marketingItem in m_AllMarketingItems)
        {
            MarketingContent marketingContent = GetLocalizedMarketingContent(marketingItem);

            if (MonoSingleton<TimeProfile>.Instance.IsDatePassed(marketingItem.startDate)
                && !MonoSingleton<TimeProfile>.Instance.IsDatePassed(marketingItem.endDate)
                && marketingContent != null
                )
            {
                MarketingContentType contentType = GetMarketingContentType(marketingContent);

                if (contentType == MarketingContentType.Banner)
                {
                    // With no internet connection, banner items are skipped without a download
                    // attempt.
                    if (MonoSingleton<DSPManager>.Instance.CheckForInternetConnection())
                    {
                        WWW banner = new WWW(marketingContent.displayBannerURL);
                        yield return banner;

                        // A failed download drops the item, so it never enters the rotation.
                        if (string.IsNullOrEmpty(banner.error))
                        {
                            // Textures are keyed by URL, so two items sharing one banner URL share
                            // the first downloaded texture.
                            if (!m_MarketingBannerTexture.ContainsKey(marketingContent.displayBannerURL))
                            {
                                m_MarketingBannerTexture.Add(marketingContent.displayBannerURL, banner.texture);
                            }
                            m_MarketingItems.Add(marketingItem);
                        }
                        else
                        {
                            Logger.Log.Debug("Could not download marketing banner " + marketingContent.displayBannerURL);
                        }
                    }
                }
                else if (contentType == MarketingContentType.Text)
                {
                    m_MarketingItems.Add(marketingItem);
                }
            }
        }

        //Activate first container
        if (m_MarketingItems.Count > 0)
        {
            // Only the first container is set up here; later ones follow from OnMoveCompleted and
            // WaitAndShowNextMessage.
            m_CurrentItemIndex = 0;
            m_CurrentMsgContainer = GetMessageContainer(m_MarketingItems[m_CurrentItemIndex]);
            m_CurrentMsgContainer.SetActive(true);
            MoveMarketingLabelRightToCenter rightCenterMover = m_CurrentMsgContainer.GetComponent<MoveMarketingLabelRightToCenter>();
            rightCenterMover.OnMoveCompleted += OnMoveCompleted; // callback
            rightCenterMover.MoveStartToTarget();
            m_Moving = true;

            m_Ready = true;
        }  
    }

    /// <summary>
    /// Returns the first content whose language id maps to the selected game language; an entry
    /// with an empty language ends the search with null, even if a later entry would match.
    /// </summary>
    MarketingContent GetLocalizedMarketingContent(TMarketingBase aMarketingItem)
    {        
        foreach (MarketingContent marketingContent in aMarketingItem.marketingContents)
        {
            if (string.IsNullOrEmpty(marketingContent.language))
            {
                return null;
            }
            else
            {
                string name = TGameLanguageHelper.GetLanguageShortNameById(marketingContent.language);
                if (name == TGameLanguageHelper.SelectedGameLanguage)
                {
                    return marketingContent;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Text wins when both text and banner URL are set; with neither, the type is None and the item
    /// is never shown.
    /// </summary>
    MarketingContentType GetMarketingContentType(MarketingContent aContent)
    {
        if (!string.IsNullOrEmpty(aContent.displayText))
        {
            return MarketingContentType.Text;
        }
        else if (!string.IsNullOrEmpty(aContent.displayBannerURL))
        {
            return MarketingContentType.Banner;
        }

        return MarketingContentType.None;
    }

    /// <summary>
    /// Takes the front container of the matching pool; returns null when that pool is empty or the
    /// type is None.
    /// </summary>
    GameObject GetMessageContainerByType(MarketingContentType aType)
    {
        GameObject container = null;

        if (aType == MarketingContentType.Text && m_MessageLabels.Count > 0)
        {
            container = m_MessageLabels[0].gameObject;
            m_MessageLabels.RemoveAt(0);
        }
        else if (aType == MarketingContentType.Banner && m_MessageBanners.Count > 0)
        {
            container = m_MessageBanners[0].gameObject;
            m_MessageBanners.RemoveAt(0);
        }

        return container;
    }

    /// <summary>
    /// Repeats the language lookup and fills the container: text goes into its UILabel, and banners
    /// use the texture cached by URL in Start.
    /// </summary>
    GameObject GetMessageContainer(TMarketingBase aMarketingContent)
    {
        MarketingContent source = GetLocalizedMarketingContent(aMarketingContent);
        MarketingContentType contentType = GetMarketingContentType(source);
        GameObject container = GetMessageContainerByType(contentType);

        if (contentType == MarketingContentType.Text)
        {
            container.GetComponent<UILabel>().text = source.displayText;
        }
        else if (contentType == MarketingContentType.Banner)
        {
            container.GetComponent<UITexture>().mainTexture = m_MarketingBannerTexture[source.displayBannerURL];
        }


        return container;
    }

    /// <summary>
    /// Sorts ascending by displayOrder: order 1 sorts before order 3, and equal orders compare as
    /// 0.
    /// </summary>
    int MarketingItemOrderSort(TMarketingBase a, TMarketingBase b)
    {
        if (a.displayOrder < b.displayOrder)
        {
            return -1;
        }
        else if (a.displayOrder > b.displayOrder)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Unsubscribes from the current container's mover and destroys every downloaded texture held
    /// in the cache.
    /// </summary>
    public void OnDestroy()
    {
        if (m_CurrentMsgContainer != null)
        {
            m_CurrentMsgContainer.GetComponent<MoveMarketingLabelRightToCenter>().OnMoveCompleted -= OnMoveCompleted;
        }

        foreach(Texture2D texture in m_MarketingBannerTexture.Values)
        {
            GameObject.Destroy(texture);
        }
        m_MarketingBannerTexture.Clear();
    }

    /// <summary>
    /// Runs when the incoming container finishes sliding in. Unsubscribing first keeps the handler
    /// from being attached twice when this container is reused. The container then goes back to the
    /// end of its pool while it is still on screen, and the next item is scheduled.
    /// </summary>
    void OnMoveCompleted()
    {
        m_Moving = false;
        m_CurrentMsgContainer.GetComponent<MoveMarketingLabelRightToCenter>().OnMoveCompleted -= OnMoveCompleted;

        //return current message container to the pool
        UILabel textContainer = m_CurrentMsgContainer.GetComponent<UILabel>();

        // The pool is chosen by the component the container carries: a UILabel means the text
        // pool, otherwise a UITexture means the banner pool.
        if (textContainer != null)
        {
            m_MessageLabels.Insert(m_MessageLabels.Count, textContainer);
        }
        else
        {
            UITexture bannerContainer = m_CurrentMsgContainer.GetComponent<UITexture>();
            if (bannerContainer != null)
            {
                m_MessageBanners.Insert(m_MessageBanners.Count, bannerContainer);
            }
        }
           

        //Wait for a few seconds before transition
        StartCoroutine(WaitAndShowNextMessage());
    }

    IEnumerator WaitAndShowNextMessage()
    {
        // Waits the item's display time, but at least one second: 0.5 becomes 1 second, and 6
        // stays 6.
        yield return new WaitForSeconds(System.Math.Max(1.0f, m_MarketingItems[m_CurrentItemIndex].timeShowInSeconds));
        m_CurrentItemIndex++;

        // Wraps around: with 3 items, index 2 advances to 3 and is reset to 0.
        if (m_CurrentItemIndex >= m_MarketingItems.Count)
        {
            m_CurrentItemIndex = 0;
        }        

        GameObject newMsgContainer = GetMessageContainer(m_MarketingItems[m_CurrentItemIndex]);
        newMsgContainer.SetActive(true);

        MoveMarketingLabelRightToCenter newLabelMover = newMsgContainer.GetComponent<MoveMarketingLabelRightToCenter>();
        newLabelMover.OnMoveCompleted += OnMoveCompleted; // callback

        newLabelMover.MoveStartToTarget();
        // The outgoing container slides left while the new one enters from the right; a pool of
        // one hands the same container back, which then only enters again.
        if (newMsgContainer != m_CurrentMsgContainer)
        {
            m_CurrentMsgContainer.GetComponent<MoveMarketingLabelCenterToLeft>().MoveStartToTarget();
        }

        m_CurrentMsgContainer = newMsgContainer;
        m_Moving = true;
    }

    /// <summary>
    /// Reports the current item only when ready and between slides, so a click during a transition
    /// is ignored.
    /// </summary>
    public void OnBannerClick()
    {
        if (!m_Moving && m_Ready)
        {
            OnBannerItemClick(m_MarketingItems[m_CurrentItemIndex]);
        }
    }
}
