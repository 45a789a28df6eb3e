/*
 * The Apple version of the debug shop. It reads the fake Apple price list and the same delays from
 * the debug config asset and completes purchases without a store. Each coroutine ends with
 * CoroutineEnded, which cancels the client timeout started by StartCoroutineInternal.
 */
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.shop.inapp;
using BelmeZa;
using UnityEngine;

public class InAppPurchaseDebugApple : InAppPurchaseApple
{
	public override Coroutine LoadListContent()
	{
		return StartCoroutineInternal(LoadListContentCoroutine());
	}

	/// <summary>
	/// Only sets the loaded flag; entries are built later, on each GetListContent call.
	/// </summary>
	public IEnumerator LoadListContentCoroutine()
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayFirstLoading);

		m_IsShopInfoLoaded = true;
		CoroutineEnded();
	}
	
	public override List<InAppPurchaseContentDisplay> GetListContent()
	{
		return GetListContentApple(InAppPurchaseDebugSOAcess.Instance.m_FromApple);
	}
	
	public override Coroutine BuyItemClick(string aUniqueId)
	{
		return StartCoroutineInternal(BuyItemCoroutine(aUniqueId));
	}

	IEnumerator BuyItemCoroutine(string aUniqueId)
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayBuy);

		BuyItemConfirmedApple(aUniqueId);
		CoroutineEnded();
	}
	
	public override Coroutine RestorePurchase()
	{
		return StartCoroutineInternal(RestorePurchaseCoroutine());
	}
	
	/// <summary>
	/// Every Apple CMS product is unlocked on restore, so this unlocks all content.
	/// </summary>
	IEnumerator RestorePurchaseCoroutine()
	{
		yield return new WaitForSeconds(InAppPurchaseDebugSOAcess.Instance.m_DelayRestore);

		//get the product list
		List<TInAppPurchaseApple> cmsList = TInAppPurchaseHelper.GetAppleList();
		foreach(var purchase in cmsList)
		{
			BuyItemConfirmedApple(purchase);
		}

		CoroutineEnded();
	}
}
