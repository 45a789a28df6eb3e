/*
 * Builds selection-screen entries from TItemSelectionContent templates in displayOrder, keeping
 * only those whose linked common item has a requested type and whose dates count as reached. Each
 * entry copies the content's id, dates and display placement. For characters it also gets one skin
 * record per actor, taken from that actor's own dated record when present or built from the
 * general dates. An entry counts as reached once either its coming-soon or available date has
 * passed by TimeProfile.IsDatePassed.
 */
using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using BelmeZa;
using com.garrarel.dinotrux.content;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.character;

public class TItemSelectionContentHelper 
{
	public TItemSelectionContentHelper ()
	{
	}
	
	public static List<ItemContentData> GetListItemContentByType( ETypeItem aType )
	{
		List<ETypeItem> _TypeList = new List<ETypeItem>();
		_TypeList.Add( aType );
		
		return GetListItemContentValidByTypes( _TypeList );
	}
	
	/// <summary>
	/// Skips templates whose commonItemId resolves to nothing or to a type not in aTypes. The
	/// general dates are checked again after CreateContent, so a character whose general dates
	/// haven't passed is dropped even if some of its actor skins have.
	/// </summary>
	private static List<ItemContentData> GetListItemContentValidByTypes( List<ETypeItem> aTypes )
	{
		List<TItemSelectionContent> _ListItemContent = TemplateManager.Instance.TemplateCache.GetByType<TItemSelectionContent>();
		_ListItemContent.Sort( delegate( TItemSelectionContent x, TItemSelectionContent y ) { return x.displayOrder - y.displayOrder; } );
		
		List< ItemContentData > _ListReturned = new List<ItemContentData>();
		foreach( TItemSelectionContent _CurrentContent in _ListItemContent )
		{
			TCommonItem _CurrentCommon = TemplateManager.Instance.TemplateCache.Get<TCommonItem>( _CurrentContent.commonItemId );
			if( _CurrentCommon == null || !aTypes.Contains( ( ETypeItem )_CurrentCommon.typeItem ) )
			{
				continue;
			}
			
			ItemContentData _NewItemContent = CreateContent( _CurrentContent, _CurrentCommon );
			if( _NewItemContent != null )
			{
				bool _IsValidDates = ValidateItemTime( _NewItemContent.comingSoonDate, _NewItemContent.availableDate);
				if( _IsValidDates )
				{
					_ListReturned.Add( _NewItemContent );
				}
			}
		}
		
		return _ListReturned;
	}
	
	public static ItemContentData CreateContent( TItemSelectionContent aContent, TCommonItem aCommonItem )
	{
		ItemContentData _ItemContentData = null;
		// Decor entries carry no skin list and come back null when their dates haven't passed.
		if( aCommonItem.typeItem == ( int )ETypeItem.DECOR )
		{
			//Decor does not have actors
			bool _IsValidDates = ValidateItemTime( aContent.comingSoonDate, aContent.availableDate );
			if( _IsValidDates )
			{
				_ItemContentData = CreateBasicItemContentData( aContent );
			}
		}
		else
		{
			//All dinotrux and reptool
			TCharacter _Character = ( TCharacter )aCommonItem;
			// Any non-decor item has already been cast to TCharacter, and that cast throws if the
			// template isn't one.
			foreach( string _Actor in _Character.actors )
			{
				//Trying to find the actor in the actor data
				ActorSelectionContent _ActorContent = null;
				if( aContent.skinSpecialDate != null )
				{
					foreach( ActorSelectionContent _ActorContentValue in aContent.skinSpecialDate )
					{
						if( _Actor == _ActorContentValue.actor )
						{
							_ActorContent = _ActorContentValue;
							break;
						}
					}
				}
				
				//Create the information based on the component if needed
				if( _ItemContentData == null )	//Must be there
				{
					// Created on the first actor, so a character with no actors makes
					// CreateContent return null.
					_ItemContentData = CreateBasicItemContentData( aContent );
					_ItemContentData.skinSpecialDate = new List<ActorSelectionContent>();
				}
				
				//Add the informations if the actor is found, otherwise, only add the actor if the dates are valid for the basic content
				if( _ActorContent != null )
				{
					bool _IsValidDates = ValidateItemTime( _ActorContent.comingSoonDate, _ActorContent.availableDate);
					if( _IsValidDates )
					{
						_ItemContentData.skinSpecialDate.Add( _ActorContent );
					}
				}
				else
				{
					// Actors without their own record fall back to the general dates. Example:
					// with actors A and B, only A has a record, and A's dates have passed but the
					// general ones haven't, so skinSpecialDate holds just A.
					bool _IsValidDates = ValidateItemTime( aContent.comingSoonDate, aContent.availableDate);
					if( _IsValidDates )
					{
						//Create the skin with the actor given + dates from general content
						_ItemContentData.skinSpecialDate.Add( CreateSkinContent( aContent, _Actor ) );
					}
				}
			}
		}
		
		return _ItemContentData;
	}
	
	/// <summary>
	/// True once either date has passed, so an item shows from its coming-soon date even before it
	/// is available.
	/// </summary>
	private static bool ValidateItemTime( DateTime aComingSoonDate, DateTime aAvailableDate )
	{
		bool _IsDateComingSoonPassed = MonoSingleton<TimeProfile>.Instance.IsDatePassed( aComingSoonDate );
		bool _IsDateAvailablePassed = MonoSingleton<TimeProfile>.Instance.IsDatePassed( aAvailableDate );
		return _IsDateComingSoonPassed || _IsDateAvailablePassed;
	}
	
	//Create an actor content
	private static ActorSelectionContent CreateSkinContent( TItemSelectionContent aContent, string aActorId )
	{
		// Builds a skin record for an actor that has no record of its own, using the content's
		// general dates.
		return new ActorSelectionContent() 
		{
            actor			= aActorId,
            availableDate	= aContent.availableDate,
            comingSoonDate	= aContent.comingSoonDate
		};
	}
	
	//Create item with empty skinSpecialDate 
	private static ItemContentData CreateBasicItemContentData( TItemSelectionContent aContent )
	{
		// Leaves skinSpecialDate null; the character path assigns an empty list right after.
		return new ItemContentData() 
		{
			commonItemId		= aContent.commonItemId,
			comingSoonDate		= aContent.comingSoonDate,
			availableDate		= aContent.availableDate,
			displayScale		= aContent.displayScale,
			displayPositionX	= aContent.displayPositionX,
			displayPositionY	= aContent.displayPositionY
		};
	}
	
	/// <summary>
	/// Fetches both types in one displayOrder-sorted pass, so Dinotrux and Reptool entries
	/// interleave by display order.
	/// </summary>
	public static List<ItemContentData> GetAllCharacter()
	{
        List<ETypeItem> _TypeList = new List<ETypeItem>();
        _TypeList.Add(ETypeItem.DINOTRUX);
        _TypeList.Add(ETypeItem.REPTOOL);

        return GetListItemContentValidByTypes(_TypeList);
	}
}

/// <summary>
/// Per-entry data built by this helper; activeGlow is not set by any builder here.
/// </summary>
public class ItemContentData
{
	public string commonItemId;
	public DateTime comingSoonDate;
	public DateTime availableDate;
	public float displayScale;
	public float displayPositionX;
	public float displayPositionY;
	public List<ActorSelectionContent> skinSpecialDate;
    public bool activeGlow;
}
