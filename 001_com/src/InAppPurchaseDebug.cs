/*
 * Simulates the Google shop flow with delays and product lists taken from the debug config asset
 * instead of a real store. Loading, buying and restoring each run through StartCoroutineInternal,
 * so they are covered by the same timeout as real requests. Each one calls CoroutineEnded when its
 * delay is over.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.shop.inapp;
using BelmeZa;
using UnityEngine;

public class InAppPurchaseDebug : InAppPurchaseGoogle
{

	public override bool IsRestorePurchaseAvailable
	{
		get { return true; }
	}
	
	public override Coroutine LoadListContent()
	{
		return StartCoroutineInternal(LoadListContentCoroutine());
	}

	/// <summary>
	/// A delay longer than the server timeout makes the timeout fire first, so the shop reports an
	/// error and never loads.
	/// </summary>
	public IEnumerator LoadListContentCoroutine()
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayFirstLoading);

		m_IsShopInfoLoaded = true;
		CoroutineEnded();
	}
	
	public override List<InAppPurchaseContentDisplay> GetListContent()
	{
		return GetListContentGoogle(InAppPurchaseDebugSOAcess.Instance.m_FromGoogle);
	}
	
	public override Coroutine BuyItemClick(string aUniqueId)
	{
		return StartCoroutineInternal(BuyItemCoroutine(aUniqueId));
	}

	IEnumerator BuyItemCoroutine(string aUniqueId)
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayBuy);

		// Unlocks the matching Google CMS item directly, as if the store had confirmed the
		// purchase.
		BuyItemConfirmedGoogle(aUniqueId);
		CoroutineEnded();
	}
	
	public override Coroutine RestorePurchase()
	{
		return StartCoroutineInternal(RestorePurchaseCoroutine());
	}
	
	/// <summary>
	/// Restore marks every Google CMS product as bought, whatever was bought before.
	/// </summary>
	IEnumerator RestorePurchaseCoroutine()
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayRestore);

		//get the product list
		List<TInAppPurchaseGoogle> cmsList = TInAppPurchaseHelper.GetGoogleList();
		foreach(var purchase in cmsList)
		{
			BuyItemConfirmedGoogle(purchase);
		}

		CoroutineEnded();
	}
}
