using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using BelmeZa;
using com.garrarel.dinotrux.news;

/// <summary>
/// News lists read from the template cache, optionally filtered by the TimeProfile clock.
/// </summary>
public static class TNewsHelper
{
	#region Getters
	
	/*
	 * Get all News ( even if their date may not be passed )
	 */
	public static List<TNews> GetAllNews()
	{
		return TemplateManager.Instance.TemplateCache.GetByType<TNews>();
	}
	
	/*
	 * Get all the news with dates valid ( start / end )
	 */
	public static List<TNews> GetAllDateValidNews()
	{
		List<TNews> _ListAllNews = GetAllNews();
		List<TNews> _ListDateValidNews = new List<TNews>();
	    
		foreach( TNews _News in _ListAllNews )
	    {
	    	// Valid from startDate onward and until endDate passes; a news item whose end is
	    	// before its start never shows.
	    	if( MonoSingleton<TimeProfile>.Instance.IsDatePassed( _News.startDate ) && !MonoSingleton<TimeProfile>.Instance.IsDatePassed( _News.endDate ) )
            {
				_ListDateValidNews.Add( _News );
            }
	    }
		
		return _ListDateValidNews;
	}
	
	/*
	 * get Most Recent News Info
	 * 
	 * @return Most recent news info with valid dates
	 */
	public static List<NewsContent> GetMostRecentNewsInfo( string aLanguageShortName, int aQuantityNews )
	{
		//Sorted list
		List<TNews> _ListSortedDate = GetAllDateValidNews();
		// Latest start date first, so the most recent valid news come first.
		_ListSortedDate.Sort(NewsByStartDateSort);

		//Get only the languages wanted and the first wanted
		List<NewsContent> _ListReturned = new List<NewsContent>();
		foreach( TNews _News in _ListSortedDate )
		{
			foreach( NewsContent _Value in _News.newsContent )
			{
				//Get the language
				string _Language = TGameLanguageHelper.GetLanguageShortNameById( _Value.language );
				if( _Language == aLanguageShortName )
					{
					_ListReturned.Add( _Value );
					
					//Make sure we don't have more news than wanted
					if( _ListReturned.Count == aQuantityNews )
					{
						return _ListReturned;
					}
				}
			}
		}
		
		return _ListReturned;
	}
	
	/*
	 * Sort news by start date sorter function
	 */
	private static int NewsByStartDateSort( TNews a, TNews b )
	{
		return b.startDate.CompareTo( a.startDate );
	}
	#endregion
}
