/*
 * Returns the Google and Apple in-app purchase templates from the template cache, ordered by
 * ascending displayOrder, and arrays of their store product identifiers in that same order.
 */
using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.shop.inapp;

public static class TInAppPurchaseHelper
{
	public static List< TInAppPurchaseGoogle > GetGoogleList()
	{
		List< TInAppPurchaseGoogle > _InAppList = TemplateManager.Instance.TemplateCache.GetByType< TInAppPurchaseGoogle >();
		// Sorts the list returned by the cache in place; List.Sort is unstable, so equal
		// displayOrder values may come back in any order.
		_InAppList.Sort( delegate( TInAppPurchaseGoogle x, TInAppPurchaseGoogle y ) { return x.displayOrder - y.displayOrder; } );
		return _InAppList;
	}
	
	public static List< TInAppPurchaseApple > GetAppleList()
	{
		List< TInAppPurchaseApple > _InAppList = TemplateManager.Instance.TemplateCache.GetByType< TInAppPurchaseApple >();
		_InAppList.Sort( delegate( TInAppPurchaseApple x, TInAppPurchaseApple y ) { return x.displayOrder - y.displayOrder; } );
		return _InAppList;
	}
	
	public static string[] GetAllGoogleSku()
	{
		// Reuses the sorted list, so SKUs come out in display order; for example, orders 2 then 1
		// give the order-1 SKU first.
		List< TInAppPurchaseGoogle > _InAppList = GetGoogleList();
		List< string > _SkuList = new List< string >();
		
		foreach( TInAppPurchaseGoogle _ItemIAP in _InAppList )
		{
			_SkuList.Add( _ItemIAP.productSku );
		}
		
		return _SkuList.ToArray();
	}
	
	public static string[] GetAllAppleId()
	{
		List< TInAppPurchaseApple > _InAppList = GetAppleList();
		List< string > _SkuList = new List< string >();
		
		foreach( TInAppPurchaseApple _ItemIAP in _InAppList )
		{
			_SkuList.Add( _ItemIAP.productIdentifier );
		}
		
		return _SkuList.ToArray();
	}
}
