/*
 * Looks up game item templates in TemplateManager's template cache, grouped as characters and
 * decors, and matched by type code, name or id. Character queries scan the TCharacter list first
 * and then the TRival list, so TRival matches are appended after TCharacter matches. By name,
 * rivals are searched only when no TCharacter matched. Decor queries walk six decor subtypes in
 * one fixed order, which sets both the order of GetAllDecor and which template wins a name clash
 * in GetDecorByName. Every call reads the cache again; nothing is kept here.
 */
using System;
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.decor;

public static class TCommonItemHelper
{
	/// <summary>
	/// Wraps the single type code in a list so the multi-type filter can be reused.
	/// </summary>
	private static List<TCharacter> GetCharacterByType( ETypeItem aType )
	{
		List<int> _ListType = new List<int>();
		_ListType.Add( ( int )aType );
		return TCommonItemHelper.GetCharacterByTypes( _ListType );
	}
	
	/// <summary>
	/// Keeps templates whose typeItem appears in aListType, in cache order within each list; an
	/// empty aListType yields an empty list.
	/// </summary>
	private static List<TCharacter> GetCharacterByTypes( List<int> aListType )
	{
		//Not rivals
		List<TCharacter> _ListReturned = new List<TCharacter>();
		List<TCharacter> _ListCharacters = TemplateManager.Instance.TemplateCache.GetByType<TCharacter>();
		foreach( TCharacter _CharacterItem in _ListCharacters )
		{
			if( aListType.Contains( _CharacterItem.typeItem ) )
			{
				_ListReturned.Add( _CharacterItem );
			}
		}		
		
		//Rivals
		List<TRival> _RivalList = TemplateManager.Instance.TemplateCache.GetByType<TRival>();
		foreach( TRival _RivalItem in _RivalList )
		{
			if( aListType.Contains( _RivalItem.typeItem ) )
			{
				// TRival is a TCharacter, which lets rivals share the returned list.
				_ListReturned.Add( _RivalItem );
			}
		}
		
		return _ListReturned;
	}
	
	#region Decors
	
	/// <summary>
	/// Only the six subtypes listed here are included, concatenated in this order.
	/// </summary>
	public static List<TDecor> GetAllDecor()
	{
		List<TDecor> _ListReturned = GetDecorExtendByType<TDecorAnimation>();
		_ListReturned.AddRange( GetDecorExtendByType<TDecorCollider>() );
		_ListReturned.AddRange( GetDecorExtendByType<TDecorContainer>() );
		_ListReturned.AddRange( GetDecorExtendByType<TDecorDestructible>() );
		_ListReturned.AddRange( GetDecorExtendByType<TDecorLiquidPool>() );
		_ListReturned.AddRange( GetDecorExtendByType<TDecorRockAnimation>() );
		return _ListReturned;
	}
	
	/// <summary>
	/// Copies the typed list into a new List&lt;TDecor&gt;, because a List&lt;T&gt; can't be used
	/// as a List&lt;TDecor&gt; directly.
	/// </summary>
	private static List<TDecor> GetDecorExtendByType<T>() where T : TDecor
	{
		List<T> _ExtendList = TemplateManager.Instance.TemplateCache.GetByType<T>();
		List<TDecor> _ListReturned = new List<TDecor>();
		
		foreach( T _DecorItem in _ExtendList )
		{
			_ListReturned.Add( _DecorItem );
		}
		
		return _ListReturned;
	}
	
	#endregion
	#region Characters
	
	/// <summary>
	/// Requests codes 0, 1 and 3 in a single pass, so matches come out in cache order rather than
	/// grouped by code.
	/// </summary>
	public static List<TCharacter> GetAllCharacters()
	{
		List<int> _ListTypes = new List<int>();
		_ListTypes.Add( 0 );		//Dinotrux
		_ListTypes.Add( 1 );		//Reptool
		_ListTypes.Add( 3 );		//Rivals
		return GetCharacterByTypes( _ListTypes );
	}
	
	public static List<TCharacter> GetAllDinotrux()
	{
		return  GetCharacterByType( ETypeItem.DINOTRUX );
	}
	
	public static List<TCharacter> GetAllReptools()
	{
		return GetCharacterByType( ETypeItem.REPTOOL );
	}
	
	public static List<TCharacter> GetAllRivals()
	{
		return GetCharacterByType( ETypeItem.RIVAL );
	}
	#endregion
	#region Get by name / id
	
	/// <summary>
	/// Unchecked cast: it throws InvalidCastException if the id resolves to a template that isn't a
	/// TCommonItem, while a null result stays null.
	/// </summary>
	public static TCommonItem GetItemById( string aId )
	{
		return ( TCommonItem )TemplateManager.Instance.TemplateCache.Get( aId );
	}
	
	/// <summary>
	/// Uses an exact, case-sensitive match, and the first TCharacter with that name wins. Null
	/// means neither list matched.
	/// </summary>
	public static TCharacter GetCharacterByName( string aName )
	{
		List<TCharacter> _Characters = TemplateManager.Instance.TemplateCache.GetByType<TCharacter>();
		foreach( TCharacter _CharacterItem in _Characters )
		{
			if( _CharacterItem.Name == aName )
			{
				return _CharacterItem;
			}
		}
		
		List<TRival> _Rivals = TemplateManager.Instance.TemplateCache.GetByType<TRival>();
		foreach( TRival _RivalItem in _Rivals )
		{
			if( _RivalItem.Name == aName )
			{
				return _RivalItem;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Tries the subtypes in the same order as GetAllDecor and returns the first name match, or
	/// null if none matches.
	/// </summary>
	public static TDecor GetDecorByName( string aName )
	{
		TDecor _Decor = GetDecorExtendByName< TDecorAnimation >( aName );
		if( _Decor != null )
		{
			return _Decor;
		}
		_Decor = GetDecorExtendByName< TDecorCollider >( aName );
		if( _Decor != null )
		{
			return _Decor;
		}
		_Decor = GetDecorExtendByName< TDecorContainer >( aName );
		if( _Decor != null )
		{
			return _Decor;
		}
		_Decor = GetDecorExtendByName< TDecorDestructible >( aName );
		if( _Decor != null )
		{
            return _Decor;
		}
		_Decor = GetDecorExtendByName< TDecorLiquidPool >( aName );
		if( _Decor != null )
		{
            return _Decor;
		}
		_Decor = GetDecorExtendByName< TDecorRockAnimation >( aName );
		if( _Decor != null )
		{
			return _Decor;
		} 
		
		return null;
	}
	
	/// <summary>
	/// Linear scan of one subtype's templates; the first exact name match is returned.
	/// </summary>
	private static TDecor GetDecorExtendByName<T>( string aName ) where T : TDecor
	{
		List<T> _ExtendList = TemplateManager.Instance.TemplateCache.GetByType<T>();
		foreach( T _ExtendItem in _ExtendList )
		{
			if( _ExtendItem.Name == aName )
			{
				return _ExtendItem;
			}
		}
		
		return null;
	}
	#endregion
}
