using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using BelmeZa;
using com.garrarel.dinotrux.shop.realshop;
using com.garrarel.dinotrux.common;

/// <summary>
/// Real shop entries filtered by content type, date window, language and dinotrux filters.
/// </summary>
public static class TRealShopHelper
{
	
	#region Getters
	
	/*
	 * Get all the real Shop item even not relevant for the date
	 */ 
	public static List<TRealShop> GetAllRealShop()
	{
	    return TemplateManager.Instance.TemplateCache.GetByType<TRealShop>();
	}
	
	/*
	 * Get all the real shop item relevant for the date
	 * 
	 * @param ERealShopContentType aContentType , the type of content to get
	 */
	public static List<TRealShop> GetAllDateValidRealShop( ERealShopContentType aContentType )
	{
		List<ERealShopContentType> _ValidTypes = new List<ERealShopContentType>();
		_ValidTypes.Add( aContentType );
		return GetAllDateValidRealShop( _ValidTypes );
	}
	
	/*
	 * Get all the real shop item relevant for the date
	 * 
	 * @param List<ERealShopContentType> aValidTypes , all the type of content to consider
	 */
	public static List<TRealShop> GetAllDateValidRealShop( List<ERealShopContentType> aValidTypes )
	{
		List<TRealShop> _ListAllReal = GetAllRealShop();
		List<TRealShop> _ListDateValidReal = new List<TRealShop>();
	    foreach( TRealShop _Real in _ListAllReal )
	    {
			if( aValidTypes.Contains( (ERealShopContentType)_Real.contentType ) )
			{
		    	// Same window as news: started and not yet ended.
		    	if( MonoSingleton<TimeProfile>.Instance.IsDatePassed( _Real.startDate ) && !MonoSingleton<TimeProfile>.Instance.IsDatePassed( _Real.endDate ) )
	            {
					_ListDateValidReal.Add( _Real );
	            }
			}
	    }
		return _ListDateValidReal;
	}
	
	/*
	 * Get the real shop item content ordered
	 * 
	 * @param ERealShopContentType aValidType, the type of content to get
	 * @param string aLanguageShortName, the language we want to get our content for
	 * @param List<RealShopDinotruxFilter> aDinotruxFilter, the filtering to apply
	 */
	public static RealShopContentInfo GetRealShopContentOrdered( ERealShopContentType aValidType, string aLanguageShortName, List<RealShopDinotruxFilter> aDinotruxFilter = null )
	{
		List<ERealShopContentType> _ValidTypes = new List<ERealShopContentType>();
		_ValidTypes.Add( aValidType );
		return GetRealShopContentOrdered( _ValidTypes, aLanguageShortName, aDinotruxFilter );
	}
	
	/*
	 * Get the real shop item content ordered
	 * 
	 * @param List<ERealShopContentType> aValidType, the types of content to get
	 * @param string aLanguageShortName, the language we want to get our content for
	 * @param List<RealShopDinotruxFilter> aDinotruxFilter, the filtering to apply
	 */
	public static RealShopContentInfo GetRealShopContentOrdered( List<ERealShopContentType> aValidTypes, string aLanguageShortName, List<RealShopDinotruxFilter> aDinotruxFilter)
	{
		//Sorted list
		List<TRealShop> _ListSortedDinoChoice = GetAllDateValidRealShop( aValidTypes );
		// Ascending displayOrder using a subtraction comparator; order within the featured and
		// normal lists follows this sort.
		_ListSortedDinoChoice.Sort(RealShopByDisplayOrderSort);
		
		//Get only the languages wanted and split in featured / non featured
		RealShopContentInfo _RealShopContentInfo = new RealShopContentInfo();
		_RealShopContentInfo.m_ListFeatured = new List<RealShopContent>();
		_RealShopContentInfo.m_ListNormal = new List<RealShopContent>();
		foreach( TRealShop _ChoiceItem in _ListSortedDinoChoice )
		{
			foreach( RealShopContent _Value in _ChoiceItem.realShopContents )
			{
				//Apply filter
				bool _IsFilterFound = IsFilterFound( _Value, aDinotruxFilter );
				if( !_IsFilterFound )
				{
					continue;
				}
				
				//Get the language
				string _Language = TGameLanguageHelper.GetLanguageShortNameById( _Value.language );
				if( _Language == aLanguageShortName )
				{
					// Featured status belongs to the shop entry, so all of its matching contents
					// go to the same list.
					if( _ChoiceItem.isFeatured )
					{
						_RealShopContentInfo.m_ListFeatured.Add( _Value );
					}
					
					else
					{
						_RealShopContentInfo.m_ListNormal.Add( _Value );
					}
				}
			}
		}
		
		return _RealShopContentInfo;
	}
	
	/*
	 * Apply filter to content if needed
	 */
	private static bool IsFilterFound( RealShopContent content, List<RealShopDinotruxFilter> aDinotruxFilter )
	{
		bool _IsFilterFound = true;
		if( content.dinotruxFilters != null && content.dinotruxFilters.Count > 0 )
		{
			//Check if the content if for all
			RealShopDinotruxFilter _FilterReturned = content.dinotruxFilters.Find( x => x.filter == ( int )ERealShopDinotruxFilter.ALL );
			if( _FilterReturned != null )
			{
				_IsFilterFound = true;
			}
			else if( aDinotruxFilter != null && aDinotruxFilter.Count > 0 )
			{
				foreach( RealShopDinotruxFilter _Filter in content.dinotruxFilters )
				{
					//Search in the content the filter to find if we found a filter 
					_FilterReturned = aDinotruxFilter.Find( x => x.filter == _Filter.filter );
					if( _FilterReturned != null )
					{
						_IsFilterFound = true;
						break;
					}
					// Reset to false each time a content filter misses; a later hit breaks out
					// with true.
					_IsFilterFound = false;
				}
			}
			else
			{
				_IsFilterFound = false;
			}
		}
		return _IsFilterFound;
	}
	
	/// <summary>
	/// First content in the entry's list whose language matches, or null.
	/// </summary>
	public static RealShopContent GetContentByLanguage( TRealShop aRealShopItem, string aLanguageShortName )
	{
		foreach( RealShopContent _Value in aRealShopItem.realShopContents )
		{
			//Get the language
			string _Language = TGameLanguageHelper.GetLanguageShortNameById( _Value.language );
			if( _Language == aLanguageShortName )
			{
				return _Value;
			}
		}
		
		return null;
	}


	/**
	 * Sort RealShop by Display Order sorter function
	 */ 
	private static int RealShopByDisplayOrderSort( TRealShop a, TRealShop b )
	{
		return a.displayOrder - b.displayOrder;
	}
	#endregion
}

public class RealShopContentInfo{
	public List<RealShopContent> m_ListFeatured;
	public List<RealShopContent> m_ListNormal;
}
