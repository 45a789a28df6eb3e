/*
 * Fronts one in-app purchase backend component, either a debug one or a Google one, chosen by a
 * cheat toggle. Switching the toggle destroys the current component, adds the other one and moves
 * the error subscription to it, so errors from the active backend reach OnErrorInAppPurchase.
 * Public calls forward to the backend. All of them except LoadListContent and MarketingFocus first
 * require the first load to be complete; otherwise they raise NEED_TO_LOAD_CONTENT_FROM_SHOP and
 * return null.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseManager : MonoSingleton<InAppPurchaseManager>
{
	#region Variables

	/// <summary>
	/// The toggle's starting value, so the debug backend is the one active right after Init.
	/// </summary>
	private const bool FORCE_DEBUG_INAPP_PURCHASE = true;

	InAppPurchaseBase m_InAppPurchase;
	/// <summary>
	/// Starts as an empty handler so it can be invoked even when nothing has subscribed.
	/// </summary>
	public Action<InAppPurchaseErrorType> OnErrorInAppPurchase = new Action<InAppPurchaseErrorType>((InAppPurchaseErrorType a) => { });
	#endregion

	#region Properties
	bool IsFirstLoadingCompleted
	{
		get
		{
			return m_InAppPurchase.IsFirstLoadingCompleted;
		}
	}

	public bool IsRestorePurchaseAvailable
	{
		get
		{
			return m_InAppPurchase.IsRestorePurchaseAvailable;
		}
	}
	#endregion

	#region Init

	protected override void Init()
	{
		// Add Cheats
		CheatModule.Instance.AddCheat(ECheatSection.Miscellaneous, CheatToggle.Create("Force Debug In App Purchase", OnToggleForceInAppPurchase, FORCE_DEBUG_INAPP_PURCHASE));
		// Called directly to build the first backend; every forwarding method below reads
		// m_InAppPurchase.
		OnToggleForceInAppPurchase(FORCE_DEBUG_INAPP_PURCHASE);
	}

	private void CreateInAppPurchase()
	{
		m_InAppPurchase = gameObject.AddComponent<InAppPurchaseGoogle>();
	}

	private void RemoveInAppPurchase()
	{
		if (m_InAppPurchase != null)
		{
			// The handler is removed before the component is destroyed, so the old backend no
			// longer calls into this manager.
			m_InAppPurchase.OnErrorInAppPurchase -= OnErrorInAppPurchaseReceived;
			Destroy(m_InAppPurchase);
			m_InAppPurchase = null;
		}
	}

	private void OnToggleForceInAppPurchase(bool aIsActive)
	{
		RemoveInAppPurchase();

		if (aIsActive)
		{
			m_InAppPurchase = gameObject.AddComponent<InAppPurchaseDebug>();
		}
		else
		{
			CreateInAppPurchase();
		}

		// Subscribing once after either branch leaves exactly one handler on the new component.
		m_InAppPurchase.OnErrorInAppPurchase += OnErrorInAppPurchaseReceived;
	}

	private void OnErrorInAppPurchaseReceived(InAppPurchaseErrorType aErrorType)
	{
		Debug.LogError("InAppPurchaseManager :: Error :: " + aErrorType.ToString());
		OnErrorInAppPurchase(aErrorType);
	}
	#endregion

	#region Core Methods

	/// <summary>Update the content list asynchronous from ASO.</summary>
	/// <returns>The list content in sync.</returns>
	public Coroutine LoadListContent()
	{
		return m_InAppPurchase.LoadListContent();
	}

	public bool MarketingFocus(InAppPurchaseContentDisplay aDisplay, ParentZoneMarketingInfo aMarketing)
	{
		return m_InAppPurchase.MarketingFocus(aDisplay, aMarketing);
	}

	/// <summary>Fill the product buttons with the purchase information to display.</summary>
	public List<InAppPurchaseContentDisplay> GetListContent()
	{
		// Returns null rather than an empty list, so callers must check for null.
		if (!IsFirstLoadingCompleted)
		{
			m_InAppPurchase.TriggerError(InAppPurchaseErrorType.NEED_TO_LOAD_CONTENT_FROM_SHOP);
			return null;
		}

		return m_InAppPurchase.GetListContent();
	}

	/// <summary>Restore all the purchased from Android.</summary>
	public Coroutine RestorePurchase()
	{
		if (!IsFirstLoadingCompleted)
		{
			m_InAppPurchase.TriggerError(InAppPurchaseErrorType.NEED_TO_LOAD_CONTENT_FROM_SHOP);
			return null;
		}

		return m_InAppPurchase.RestorePurchase();
	}

	/// <summary>Process the buy interaction start on paretn zone.</summary>
	/// <param name="aUniqueId">Unique identifier for the content to buy.</param>
	public Coroutine BuyItemClick(string aUniqueId)
	{
		if (!IsFirstLoadingCompleted)
		{
			m_InAppPurchase.TriggerError(InAppPurchaseErrorType.NEED_TO_LOAD_CONTENT_FROM_SHOP);
			return null;
		}

		return m_InAppPurchase.BuyItemClick(aUniqueId);
	}

	/// <summary>Update an item with the currenttly saved informaiton.</summary>
	/// <param name="aUniqueId">Unique identifier for the content to update.</param>
	/// <returns>The updatedchanged content.</returns>
	public InAppPurchaseContentDisplay GetUpdatedInAppItem(string aUniqueId)
	{
		if (!IsFirstLoadingCompleted)
		{
			m_InAppPurchase.TriggerError(InAppPurchaseErrorType.NEED_TO_LOAD_CONTENT_FROM_SHOP);
			return null;
		}

		return m_InAppPurchase.GetUpdatedInAppItem(aUniqueId);
	}
	#endregion
}
