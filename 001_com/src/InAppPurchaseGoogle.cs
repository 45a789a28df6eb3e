/*
 * Builds shop display entries for Google store products by matching the template Google product
 * list with project purchase info, where productSku equals m_UniqueId. GetListContentGoogle stores
 * the project info list that GetUpdatedInAppItem later searches, so it has to run first. Confirmed
 * purchases find the product by SKU and unlock its content.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.shop.inapp;
using com.garrarel.dinotrux.marketing;
using System.Collections.Generic;

public class InAppPurchaseGoogle : InAppPurchaseBase
{
	private List<PurchaseProjectInfo>	m_PurchaseProjectInfo;

	public InAppPurchaseGoogle () : base()
	{
	}

	public override bool IsRestorePurchaseAvailable
	{
		get
		{
			return false;
		}

	}

	/// <summary>
	/// Output follows the product list order. Each product gets at most one entry, built from the
	/// first matching info, and products without info are dropped. For example, products A, B, C
	/// with info for B and C give entries B, C.
	/// </summary>
	protected List<InAppPurchaseContentDisplay> GetListContentGoogle(List<PurchaseProjectInfo> aPurchaseProjectInfo)
	{
		List<TInAppPurchaseGoogle> lListInAppPurchaseGoogle = TInAppPurchaseHelper.GetGoogleList();
		m_PurchaseProjectInfo = aPurchaseProjectInfo;
		List<InAppPurchaseContentDisplay> lListDisplay = new List<InAppPurchaseContentDisplay>();

		foreach ( TInAppPurchaseGoogle lCmsItem in lListInAppPurchaseGoogle )
		{
			foreach (PurchaseProjectInfo lPurchaseInfo in m_PurchaseProjectInfo )
			{
				if (lCmsItem.productSku == lPurchaseInfo.m_UniqueId)
				{
					lListDisplay.Add(CreateDisplay(lCmsItem, lPurchaseInfo));
					break;
				}
			}
		}		

		return lListDisplay;
	}

	/// <summary>
	/// A display is returned only when the SKU is found in both lists; otherwise the result is
	/// null.
	/// </summary>
	public override InAppPurchaseContentDisplay GetUpdatedInAppItem(string aUniqueId)
	{
		List<TInAppPurchaseGoogle> lListInAppPurchaseGoogle = TInAppPurchaseHelper.GetGoogleList();
		TInAppPurchaseGoogle lUpdatedCmsItem = null;
		PurchaseProjectInfo	lUpdatedPurchaseInfo = null;

		foreach (TInAppPurchaseGoogle lCmsItem in lListInAppPurchaseGoogle)
			if (lCmsItem.productSku == aUniqueId)
			{
				lUpdatedCmsItem = lCmsItem;
				break;
			}

		foreach (PurchaseProjectInfo lPurchaseInfo in m_PurchaseProjectInfo)
			if (lPurchaseInfo.m_UniqueId == aUniqueId)
			{
				lUpdatedPurchaseInfo = lPurchaseInfo;
				break;
			}

		if (lUpdatedCmsItem != null && lUpdatedPurchaseInfo != null) 
		{
			return CreateDisplay(lUpdatedCmsItem, lUpdatedPurchaseInfo);
		}

		return null;
	}

	/// <summary>
	/// Hides the base CreateDisplay so the identifier becomes the project id, which MarketingFocus
	/// compares against.
	/// </summary>
	protected new InAppPurchaseContentDisplay CreateDisplay(TInAppPurchaseGoogle aCmsItem, PurchaseProjectInfo aPurchaseProjectInfo)
	{
		InAppPurchaseContentDisplay lDisplay = base.CreateDisplay(aCmsItem, aPurchaseProjectInfo);
		lDisplay.m_UniqueIdentifier = aPurchaseProjectInfo.m_UniqueId;
		return lDisplay;
	}

	/// <summary>
	/// An SKU that matches no Google product unlocks nothing.
	/// </summary>
	protected void BuyItemConfirmedGoogle (string aUniqueId)
	{
		List<TInAppPurchaseGoogle> lListInAppPurchaseGoogle = TInAppPurchaseHelper.GetGoogleList();
		
		foreach ( TInAppPurchaseGoogle lCmsItem in lListInAppPurchaseGoogle )
		{
			if (lCmsItem.productSku == aUniqueId)
			{
				BuyItemConfirmedGoogle(lCmsItem);
				break;
			}
		}	
	}

	protected void BuyItemConfirmedGoogle(TInAppPurchaseGoogle aCmsItem)
	{
		UnlockContent (aCmsItem);
	}

	/// <summary>
	/// Returns true only for an in-app marketing entry whose referenced Google product SKU equals
	/// this display's identifier.
	/// </summary>
	public override bool MarketingFocus(InAppPurchaseContentDisplay aDisplay, ParentZoneMarketingInfo aMarketing)
	{
		if (aMarketing != null 
			&& aMarketing.m_Marketing != null 
			&& aMarketing.m_Marketing is TMarketingInAppPurchase)
		{
			TMarketingInAppPurchase lCastedMarketing = (TMarketingInAppPurchase)aMarketing.m_Marketing;
			TInAppPurchaseGoogle lInAppPurchase = (TInAppPurchaseGoogle)TemplateManager.Instance.TemplateCache.Get(lCastedMarketing.inAppPurchaseGoogle);
			
			return (lInAppPurchase.productSku == aDisplay.m_UniqueIdentifier);
		}
		else
		{
			return false;
		}

	}
	
}
