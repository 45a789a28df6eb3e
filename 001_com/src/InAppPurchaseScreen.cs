/*
 * Screen that lists in-app purchase items in a scroll list, or shows an empty state. Init shows
 * the loading object and runs AsynchLoading. That coroutine waits for the purchase manager to load
 * content and passes the list to InitInternal. The empty view appears for a null or empty list,
 * for a purchase error before the first load finishes, or for InitDebug with force-empty. The
 * screen subscribes to each shown item's OnLoadingToggle. Dispose removes those handlers, stops
 * loading and clears the list. Restore purchase disposes and reloads everything.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using BelmeZa;

public class InAppPurchaseScreen : UIScreen
{
    public List<GameObject> m_HideAtEmpty;
    public List<GameObject> m_ShowAtEmpty;
    public GameObject m_LoadingGO;
    public GameObject m_RestorePurchaseGO;
    public BelmeZa.RData m_Model;
    public UIScrollList m_Scroll;
    public int m_QuantityToDisplay;

    private IEnumerator m_LoadingCoroutine;
    public System.Action OnCloseClick = () => {};
    private List<InAppPurchaseContentDisplay> m_TempContentInfo;
    /// <summary>
    /// Set false when a load starts and true once InitInternal runs; it decides whether an error
    /// falls back to the empty view.
    /// </summary>
    private bool m_FirstLoadingCompleted;

    /// <summary>
    /// Optional info from InitInfos, used once to choose which item the list opens on and then
    /// cleared.
    /// </summary>
    private ParentZoneMarketingInfo m_Marketing;

    private void Start()
    {
        m_RestorePurchaseGO.SetActive(MonoSingleton<InAppPurchaseManager>.Instance.IsRestorePurchaseAvailable);
        MonoSingleton<InAppPurchaseManager>.Instance.OnErrorInAppPurchase += OnErrorInAppPurchase;
    }

    public override void InitInfos(object a_Infos)
    {
        base.InitInfos(a_Infos);
        // The is check already fails for null, so any other info type resets the marketing focus.
        if (a_Infos != null && a_Infos is ParentZoneMarketingInfo)
        {
            m_Marketing = (ParentZoneMarketingInfo)a_Infos;
        }
        else
        {
            m_Marketing = null;
        }
    }

    public Coroutine InitDebug(bool a_IsForceEmpty)
    {
        m_FirstLoadingCompleted = false;
        if (a_IsForceEmpty)
        {
            // Force-empty goes straight to the empty view without loading, so null is returned and
            // there is nothing to wait on.
            InitInternal(null);
        }
        else
        {
            return Init();
        }
        return null;
    }

    public void Dispose()
    {
        if (m_LoadingCoroutine != null)
        {
            StopCoroutine(m_LoadingCoroutine);
            m_LoadingCoroutine = null;
        }

        if (m_TempContentInfo != null)
        {
            foreach (InAppPurchaseContentDisplay info in m_TempContentInfo)
            {
                // Removes the handlers added in DisplayScrollList so these items no longer drive
                // this screen's loading object.
                info.OnLoadingToggle -= OnLoadingToggle;
            }
        }

        m_Scroll.Clear();
    }

    private void OnLoadingToggle(bool aIsEnable)
    {
        m_LoadingGO.SetActive(aIsEnable);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MonoSingleton<InAppPurchaseManager>.Instance.OnErrorInAppPurchase -= OnErrorInAppPurchase;
        Dispose();
    }

    private void OnErrorInAppPurchase(InAppPurchaseErrorType aInAppPurchaseError)
    {
        m_LoadingGO.SetActive(false);
        string errorMessage = string.Format(Localizer.GetString(LocalizationContent_UI.IN_APP_PURCHASE_ERROR_POPUP_TEXT), ((int)aInAppPurchaseError).ToString());
        MonoSingleton<PopupManager>.Instance.ShowDefaultMessagePopup(Localizer.GetString(LocalizationContent_UI.IN_APP_PURCHASE_ERROR_POPUP_TITLE), errorMessage, Localizer.GetString(LocalizationContent_UI.IN_APP_PURCHASE_ERROR_POPUP_BUTTON), null, null);
        
        // Only errors during the first load switch to the empty view; later errors just hide the
        // loading object and show the popup.
        if (!m_FirstLoadingCompleted)
        {
            InitInternal(null);    
        }
    }

    public Coroutine Init()
    {
        m_FirstLoadingCompleted = false;
        m_LoadingGO.SetActive(true);
        // The enumerator is kept so Dispose can stop this exact coroutine.
        m_LoadingCoroutine = AsynchLoading();
        return StartCoroutine(m_LoadingCoroutine);
    }

    private IEnumerator AsynchLoading()
    {
        yield return MonoSingleton<InAppPurchaseManager>.Instance.LoadListContent();
        List<InAppPurchaseContentDisplay> listContent = MonoSingleton<InAppPurchaseManager>.Instance.GetListContent();
        InitInternal(listContent);
        m_LoadingCoroutine = null;
    }

    private void InitInternal(List<InAppPurchaseContentDisplay> a_ContentInfo)
    {
        m_FirstLoadingCompleted = true;
        if (a_ContentInfo != null && (a_ContentInfo.Count > 0))
        {
            DisplayScrollList(a_ContentInfo);
        }
        else
        {
            DisplayNoContent();
        }
    }

    private void DisplayNoContent()
    {
        m_LoadingGO.SetActive(false);
        SetActiveEmpty(true);
    }

    private void SetActiveEmpty(bool aIsEmpty)
    {
        foreach (var hideAtEmpty in m_HideAtEmpty)
        {
            hideAtEmpty.SetActive(!aIsEmpty);
        }

        foreach (var showAtEmpty in m_ShowAtEmpty)
        {
            showAtEmpty.SetActive(aIsEmpty);
        }
    }

    private void DisplayScrollList(List<InAppPurchaseContentDisplay> aContentInfo)
    {
        m_TempContentInfo = aContentInfo;
        m_LoadingGO.SetActive(false);
        SetActiveEmpty(false);

        int indexToFocus = 0;
        var dataModels = new List<DataModelScroll>();
        for (int i = 0; i < aContentInfo.Count; i++)
        {
            var contentDisplay = aContentInfo[i];
            // If several items match, the last one wins; with no match the list focuses index 0.
            if (MonoSingleton<InAppPurchaseManager>.Instance.MarketingFocus(contentDisplay, m_Marketing))
            {
                indexToFocus = i;
            }
            contentDisplay.OnLoadingToggle += OnLoadingToggle;
            dataModels.Add(new DataModelScroll(m_Model, contentDisplay));
        }
        // Because this is cleared, a reload through Init or RestorePurchase focuses index 0 unless
        // InitInfos sets it again.
        m_Marketing = null;
        m_Scroll.InitScrollList(indexToFocus, m_QuantityToDisplay, dataModels);
    }

    public void OnCloseButtonClick()
    {
        OnCloseClick();    
    }
    
    public void OnRestorePurchaseButtonClick()
    {
        StartCoroutine(RestorePurchase());
    }

    private IEnumerator RestorePurchase()
    {
        OnLoadingToggle(true);
        yield return MonoSingleton<InAppPurchaseManager>.Instance.RestorePurchase();
        // Stops any load, drops item subscriptions and clears the list before Init reloads it.
        Dispose();
        yield return Init();
        OnLoadingToggle(false);
    }
}
