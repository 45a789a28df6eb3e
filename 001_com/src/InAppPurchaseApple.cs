/*
 * Builds shop entries for Apple products by joining the CMS Apple product list from
 * TInAppPurchaseHelper with store price info passed in by the caller, and unlocks content when a
 * purchase is confirmed. GetListContentApple stores the price list it receives, and
 * GetUpdatedInAppItem later searches that stored list, so the list call has to come first.
 * Purchases are matched on productIdentifier against m_UniqueId.
 */
using System.Collections.Generic;
using com.garrarel.dinotrux.marketing;
using com.garrarel.dinotrux.shop.inapp;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using BelmeZa;
using UnityEngine;

public class InAppPurchaseApple : InAppPurchaseBase
{
	private List<PurchaseProjectInfo> m_PurchaseProjectInfo;

	//=====================================
	//Web Fetch
	//=====================================
	protected List<InAppPurchaseContentDisplay> GetListContentApple(List<PurchaseProjectInfo> aPurchaseProjectInfo)
	{
		// Entries come out in CMS order; a CMS item with no matching price info is dropped, and
		// only the first matching price entry is used.
		List<TInAppPurchaseApple> tCmsItemList = TInAppPurchaseHelper.GetAppleList();
		m_PurchaseProjectInfo = aPurchaseProjectInfo;

		List<InAppPurchaseContentDisplay> tResult = new List<InAppPurchaseContentDisplay>();
		foreach(var tCmsItem in tCmsItemList)
		{
			//get matching data purchase project's information
			foreach(var tPurchaseProjectInfo in m_PurchaseProjectInfo)
			{
				if(tCmsItem.productIdentifier == tPurchaseProjectInfo.m_UniqueId)
				{
					//create display for this content
					tResult.Add(CreateDisplay(tCmsItem, tPurchaseProjectInfo));
					break;
				}
			}
		}

		return tResult;
	}

	/// <summary>
	/// Rebuilds a single entry, for example after a purchase changes its owned state; returns null
	/// unless the id exists in both the CMS list and the stored price list.
	/// </summary>
	public override InAppPurchaseContentDisplay GetUpdatedInAppItem(string aUniqueId)
	{
		List<TInAppPurchaseApple> tCmsItemList = TInAppPurchaseHelper.GetAppleList();
		TInAppPurchaseApple tCmsItem = null;
		foreach(var tLocalCmsIteme in tCmsItemList)
		{
			if(tLocalCmsIteme.productIdentifier == aUniqueId)
			{
				tCmsItem = tLocalCmsIteme;
				break;
			}
		}
		PurchaseProjectInfo tPurchaseProjectInfo = null;
		foreach(var tLocalProjectInfo in m_PurchaseProjectInfo)
		{
			if(tLocalProjectInfo.m_UniqueId == aUniqueId)
			{
				tPurchaseProjectInfo = tLocalProjectInfo;
				break;
			}
		}
		
		if(tCmsItem != null && tPurchaseProjectInfo != null)
		{
			return CreateDisplay(tCmsItem, tPurchaseProjectInfo);
		}

		return null;
	}

	/// <summary>
	/// Hides the base CreateDisplay and adds the store id, which MarketingFocus compares against
	/// productIdentifier.
	/// </summary>
	protected InAppPurchaseContentDisplay CreateDisplay(TInAppPurchaseApple aCmsItem, PurchaseProjectInfo aPurchaseProjectInfo)
	{
		//call parent functionality
		InAppPurchaseContentDisplay tResult = base.CreateDisplay(aCmsItem, aPurchaseProjectInfo);

		//assign Apple's product id
		tResult.m_UniqueIdentifier = aPurchaseProjectInfo.m_UniqueId;

		return tResult;
	}
	
	/// <summary>
	/// Unlocks the first CMS item whose id matches; an unknown id does nothing.
	/// </summary>
	protected void BuyItemConfirmedApple(string aUniqueId) 
	{
		List<TInAppPurchaseApple> tCmsItemList = TInAppPurchaseHelper.GetAppleList();
		foreach(var tCmsItem in tCmsItemList)
		{
			if(tCmsItem.productIdentifier != aUniqueId)
			{
				continue;
			}

			BuyItemConfirmedApple(tCmsItem);
			break;
		}
	}
	
	protected void BuyItemConfirmedApple(TInAppPurchaseApple aCmsItem)
	{
		UnlockContent(aCmsItem);
	}

	/// <summary>
	/// True only when the marketing entry is an in-app one whose referenced Apple template, fetched
	/// from the template cache, has this entry's product id.
	/// </summary>
	public override bool MarketingFocus(InAppPurchaseContentDisplay aDisplay, ParentZoneMarketingInfo aMarketing)
	{
		if (aMarketing != null && aMarketing.m_Marketing != null && aMarketing.m_Marketing is TMarketingInAppPurchase)
		{
			TMarketingInAppPurchase aInAppPurchaseMarketing = (TMarketingInAppPurchase)aMarketing.m_Marketing;
			TInAppPurchaseApple tInAppPurchaseApple = (TInAppPurchaseApple)Singleton<TemplateManager>.Instance.TemplateCache.Get(aInAppPurchaseMarketing.inAppPurchaseApple);
			return tInAppPurchaseApple.productIdentifier == aDisplay.m_UniqueIdentifier;
		}
		return false;
	}	
}
