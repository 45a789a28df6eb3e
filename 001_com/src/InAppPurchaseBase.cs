/*
 * Shared base for the shop back ends. It runs one tracked coroutine at a time, guarded by a
 * timeout, and fills display data from CMS items. It also unlocks and saves purchased content.
 * Subclasses start their work through StartCoroutineInternal and must call CoroutineEnded when it
 * finishes. If they don't, the timeout coroutine fires TriggerError, which stops every coroutine
 * on this component and raises OnErrorInAppPurchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.marketing;
using com.garrarel.dinotrux.shop.inapp;
using allalor.common;
using BelmeZa;
using UnityEngine;

public class InAppPurchaseBase : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty handler, so it can be invoked without a null check.
	/// </summary>
	public Action<InAppPurchaseErrorType> OnErrorInAppPurchase = (a) => {};
	
	IEnumerator m_CoroutineRunning;
	IEnumerator m_TimeoutCoroutine;

	protected bool m_IsShopInfoLoaded = false;

	public bool IsFirstLoadingCompleted
	{
		get{ return m_IsShopInfoLoaded; }
	}
	
	public virtual bool IsRestorePurchaseAvailable
	{
		get { return true; }
	}

	/// <summary>
	/// Starting a new operation stops the previous one and cancels its timeout first, so at most
	/// one operation and one timeout are tracked at once.
	/// </summary>
	protected Coroutine StartCoroutineInternal(IEnumerator aCoroutineToStart)
	{
		if(m_CoroutineRunning != null)
		{
			this.StopCoroutine(m_CoroutineRunning);
			CoroutineEnded();
		}
		m_CoroutineRunning = aCoroutineToStart;
		
		//timeout starter
		m_TimeoutCoroutine = TimeoutCoroutine();
		StartCoroutine(m_TimeoutCoroutine);
		
		return StartCoroutine(m_CoroutineRunning);
	}
	
	/// <summary>
	/// The delay comes from TGlobalConfigHelper and is read as seconds. With a delay of 3 and an
	/// operation that takes 5, this reaches the check with m_CoroutineRunning still set and reports
	/// TIME_OUT_FROM_CLIENT.
	/// </summary>
	IEnumerator TimeoutCoroutine()
	{
		yield return new WaitForSeconds(TGlobalConfigHelper.GetServerTimeoutDelay());
		
		m_TimeoutCoroutine = null;
		if(m_CoroutineRunning != null)
		{
			//kill all coroutine
			TriggerError(InAppPurchaseErrorType.TIME_OUT_FROM_CLIENT);
		}
	}
	
	/// <summary>
	/// Clears both references before StopAllCoroutines, so that a later StartCoroutineInternal does
	/// not try to stop coroutines that are already dead.
	/// </summary>
	public void TriggerError(InAppPurchaseErrorType aErrorType)
	{
		m_TimeoutCoroutine = null;
		m_CoroutineRunning = null;
		StopAllCoroutines();
		
		OnErrorInAppPurchase(aErrorType);
	}
	
	protected virtual void CoroutineEnded()
	{
		m_CoroutineRunning = null;
		if(m_TimeoutCoroutine != null)
		{
			StopCoroutine(m_TimeoutCoroutine);
			m_TimeoutCoroutine = null;
		}
	}
		
	//=============================
	//Common Content Unlock Feature
	//=============================
	protected void UnlockContent(TInAppPurchaseBase aInAppBaseItem)
	{
		TContentCreationConfigHelper.UnlockItems(aInAppBaseItem.commonItemUnlockeds);
		TContentCreationConfigHelper.UnlockSkins(aInAppBaseItem.specialActorUnlockeds);
		
		Unlocks.Instance.SaveAll();
	}
	
	//=============================
	//Virtual Functions
	//=============================	
	public virtual void Init(){}

	public virtual Coroutine LoadListContent()	{return null;}

	public virtual Coroutine RestorePurchase()	{return null;}

	public virtual Coroutine BuyItemClick(string aUniqueId)	{return null;}

	public virtual bool MarketingFocus(InAppPurchaseContentDisplay aDisplay, ParentZoneMarketingInfo aMarketing)
	{ return false;}

	public virtual List<InAppPurchaseContentDisplay> GetListContent()
	{ return null;}

	public virtual InAppPurchaseContentDisplay GetUpdatedInAppItem(string aUniqueId)
	{ return null;}

	/// <summary>
	/// When more than one localized entry matches the selected language, the last one wins; when
	/// none matches, the name and thumbnail keep their defaults.
	/// </summary>
	protected InAppPurchaseContentDisplay CreateDisplay(TInAppPurchaseBase aCmsItem, PurchaseProjectInfo aPurchaseProjectInfo)
	{
		InAppPurchaseContentDisplay tResult = new InAppPurchaseContentDisplay();
		//get localized text
		foreach(var tLocalizedContent in aCmsItem.inAppPurchaseContents)
		{
			string tLocalizedShortName = TGameLanguageHelper.GetLanguageShortNameById(tLocalizedContent.language);
			if(tLocalizedShortName == TGameLanguageHelper.SelectedGameLanguage)
			{
				tResult.m_DisplayName = tLocalizedContent.displayText;
				tResult.m_ThumbnailUrl = tLocalizedContent.urlThumbnail;
			}
		}
		
		//get new 
		tResult.m_IsNew = !MonoSingleton<TimeProfile>.Instance.IsDatePassed(aCmsItem.newStatusEndDate);
		
		//get sale value
		tResult.m_SaleValue = aCmsItem.saleValue;
		
		//price
		tResult.m_DisplayPrice = aPurchaseProjectInfo.m_DisplayPrice;
		
		//purchased
		tResult.m_IsPurchased = GetIsPurchaseOwned(aCmsItem);
		
		return tResult;
	}

	/// <summary>
	/// Owned means every listed item and skin is unlocked. An item with no unlock lists counts as
	/// owned; with two items where only one is unlocked, the result is false.
	/// </summary>
	protected bool GetIsPurchaseOwned(TInAppPurchaseBase aCmsItem)
	{
		bool tIsBuyed = true;
		if(aCmsItem.commonItemUnlockeds != null && aCmsItem.commonItemUnlockeds.Count > 0)
		{
			foreach(var tItem in aCmsItem.commonItemUnlockeds)
			{
				tIsBuyed = tIsBuyed && TContentCreationConfigHelper.IsItemUnlocked(tItem);
			}
		}
		
		if(aCmsItem.specialActorUnlockeds != null && aCmsItem.specialActorUnlockeds.Count > 0)
		{
			foreach(var tSkin in aCmsItem.specialActorUnlockeds)
			{
				tIsBuyed = tIsBuyed && TContentCreationConfigHelper.IsSkinUnlocked(tSkin);
			}
		}
		return tIsBuyed;
	}
}

[Serializable]
public class PurchaseProjectInfo
{
	public string m_UniqueId;
	public string m_DisplayPrice;
}
