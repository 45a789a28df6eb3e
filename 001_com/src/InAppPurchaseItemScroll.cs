/*
 * Scroll-list row for one in-app purchase item, fed an InAppPurchaseContentDisplay by the screen.
 * OnUnPool keeps the model, fills labels and icons through SetBaseDisplay and starts a thumbnail
 * download. A buy click on an unowned item raises the item's OnLoadingToggle and waits on the
 * purchase manager. It then copies the refreshed owned flag back and redraws. OnPool stops both
 * coroutines and drops the data.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

[System.Serializable]
public class InAppPurchaseContentDisplay
{
    public string m_UniqueIdentifier;
    public string m_DisplayName;
    public string m_DisplayPrice;
    public string m_ThumbnailUrl;
    public bool m_IsNew;
    public int m_SaleValue;
    public bool m_IsPurchased;

    /// <summary>
    /// Raised with true before a purchase attempt and false after it; the empty default needs no
    /// null check.
    /// </summary>
    public System.Action<bool> OnLoadingToggle = a => {};
}

public class InAppPurchaseItemScroll : ScrollableRenderer
{
    public UILabel m_TitleLable;
    public UILabel m_PriceLable;

    public GameObject m_SaleIcon;
    public UILabel m_SaleLabel;

    public GameObject m_NewIcon;

    public GameObject m_PurchasedIcon;

    public UITexture m_TextureField;

    private InAppPurchaseContentDisplay m_Info;

    protected static bool m_IsLoading = false;

    public override void OnUnPool(object a_DataModel)
    {
        base.OnUnPool(a_DataModel);
        m_Info = (InAppPurchaseContentDisplay) a_DataModel;
        
        SetBaseDisplay();
        StartCoroutine(LoadTexture());
    }

    public override void OnPool()
    {
        base.OnPool();
        m_TextureField.mainTexture = null;
        m_Info = null;
        // Ends a pending download or purchase so it does not touch this row after m_Info is
        // cleared.
        StopAllCoroutines();
    }

    private IEnumerator LoadTexture()
    {
        if (!string.IsNullOrEmpty(m_Info.m_ThumbnailUrl))
        {
            WWW www = new WWW(m_Info.m_ThumbnailUrl);
            yield return www;
            m_TextureField.mainTexture = www.texture;
        }
        yield break;
    }

    private void SetBaseDisplay()
    {
        m_TitleLable.text = m_Info.m_DisplayName;

        // Owned items show the sale and purchased icons, an empty sale label and a localized owned
        // text in place of the price.
        if (m_Info.m_IsPurchased)
        {
            m_SaleIcon.SetActive(true);
            m_PurchasedIcon.SetActive(true);
            m_SaleLabel.text = string.Empty;
            m_PriceLable.text = Localizer.GetString(LocalizationContent_UI.IN_APP_PURCHASE_ITEM_ALREADY_OWNED);
        }
        else
        {
            m_PriceLable.text = m_Info.m_DisplayPrice;
            m_PurchasedIcon.SetActive(false);
            m_SaleIcon.SetActive(m_Info.m_SaleValue > 0);
            // The sale text is set only for positive values; for example, 25 is formatted into the
            // localized percent string.
            if (m_Info.m_SaleValue > 0)
            {
                m_SaleLabel.text = string.Format(Localizer.GetString(LocalizationContent_UI.IN_APP_PURCHASE_SALE_PERCENT), m_Info.m_SaleValue.ToString());
            }
        }
        

        m_NewIcon.SetActive(m_Info.m_IsNew);
    }

    public void OnBuyClickButton()
    {
        if (!m_Info.m_IsPurchased)
        {
            StartCoroutine(BuyItem());    
        }
    }

    private IEnumerator BuyItem()
    {
        m_Info.OnLoadingToggle(true);
        yield return MonoSingleton<InAppPurchaseManager>.Instance.BuyItemClick(m_Info.m_UniqueIdentifier);
        InAppPurchaseContentDisplay newInfo = MonoSingleton<InAppPurchaseManager>.Instance.GetUpdatedInAppItem(m_Info.m_UniqueIdentifier);
        // Only the owned flag is copied; the other fields of m_Info keep their earlier values.
        m_Info.m_IsPurchased = newInfo.m_IsPurchased;
        SetBaseDisplay();
        m_Info.OnLoadingToggle(false);
    }
}
