/*
 * Tracks the selected game language as a short name held in a static field, and resolves language
 * templates from the template cache. The first read of SelectedGameLanguage fills the field. An
 * available template matching the device's Unity system language wins first. Otherwise it uses the
 * global config's default language id mapped to its short name, and failing that
 * DEFAULT_LANGUAGE_FALLBACK. SetSelectedLanguage overwrites the field with a known short name or
 * the debug marker.
 */
using System;
using System.Collections.Generic;
using com.garrarel.dinotrux.language;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using UnityEngine;


public static class TGameLanguageHelper
{
	const string DEBUG_GAME_LANGUAGE = "*";
	public static string DEFAULT_LANGUAGE_FALLBACK = "en";	//Default language when the Global Config could not give us one either


	#region Language
	/// <summary>
	/// An empty string means the language is not yet resolved; SelectedGameLanguage fills it on
	/// first read.
	/// </summary>
	private static string m_SelectedGameLanguageShort = string.Empty;
	
	/// <summary>
	/// Passes the name straight to Localizer without checking it or updating
	/// m_SelectedGameLanguageShort.
	/// </summary>
	public static void ForceChangeLanguageDebug( string aLanguageShortName )
	{
		Localizer.SetLanguage( aLanguageShortName );
	}
	
	public static string SelectedGameLanguage
	{
		get
		{
			if( m_SelectedGameLanguageShort == string.Empty )
			{
				if( !SetDeviceLanguage() )
				{
					//String should be ID of language
					string _DefaultLanguage = TGlobalConfigHelper.GetDefaultLanguage();
					if( _DefaultLanguage != string.Empty )
					{
						_DefaultLanguage = GetLanguageShortNameById( _DefaultLanguage );
					}
					
					m_SelectedGameLanguageShort = _DefaultLanguage;
					
					//Otherwise, the GlobalConfig most likely has not a language id as its default language and should be updated
					if( m_SelectedGameLanguageShort == string.Empty )
					{
						//If it still is empty, choose the fallback
						m_SelectedGameLanguageShort = TGameLanguageHelper.DEFAULT_LANGUAGE_FALLBACK;
					}
				}
			}
			
			return m_SelectedGameLanguageShort;
		}
	}
	
	public static string GetLanguageShortNameById( string aGameLanguageId )
	{
		TGameLanguage _GameLanguage = TemplateManager.Instance.TemplateCache.Get< TGameLanguage >( aGameLanguageId );
		if( _GameLanguage == null )
		{
			return string.Empty;
		}
		
		return _GameLanguage.shortName;
	}
	
	/// <summary>
	/// Compares each template's unitySystemLanguage with the integer value of the SystemLanguage
	/// enum. The first available match in cache order writes the field directly and returns true.
	/// </summary>
	private static bool SetDeviceLanguage()
	{
		//First try to set the language from the device language
		List< TGameLanguage > _ListLanguage = TemplateManager.Instance.TemplateCache.GetByType< TGameLanguage >();
		SystemLanguage _DeviceLanguage = Application.systemLanguage;
		foreach( TGameLanguage _GameLanguage in _ListLanguage )
		{
			if( _GameLanguage.available )
			{
				if( _GameLanguage.unitySystemLanguage == ( int )_DeviceLanguage )
				{
					//Right language
					m_SelectedGameLanguageShort = _GameLanguage.shortName;
					return true;
				}
			}
		}
		return false;
	}
	
	
	/// <summary>
	/// Also includes templates whose available flag is false.
	/// </summary>
	public static List< string > GetAllLanguageShortName()
	{
		List< string > _Returned = new List< string >();
		List< TGameLanguage > _ListLanguage = TemplateManager.Instance.TemplateCache.GetByType< TGameLanguage >();
		
		foreach( TGameLanguage _LanguageItem in _ListLanguage )
		{
			_Returned.Add( _LanguageItem.shortName );
		}
		
		return _Returned;
	}
		
	private static bool ValidateShortName( string aLanguageShortName )
	{
		List< TGameLanguage > _ListLanguage = TemplateManager.Instance.TemplateCache.GetByType< TGameLanguage >();
				
		foreach( TGameLanguage _GameLanguage in _ListLanguage )
		{
			if( _GameLanguage.shortName == aLanguageShortName )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The debug marker is accepted without a template, and any other name must equal some
	/// template's shortName, available or not. On false the current selection is kept.
	/// </summary>
	public static bool SetSelectedLanguage( string aLanguageShortName )
	{
		if( aLanguageShortName == DEBUG_GAME_LANGUAGE || ValidateShortName( aLanguageShortName ) )
		{
			m_SelectedGameLanguageShort = aLanguageShortName;
			
			return true;
		}
		
		return false;
	}
	#endregion
	
	/// <summary>
	/// Reads the field rather than the property, so it compares against an empty string until
	/// SelectedGameLanguage has been read or set. An id with no template also maps to empty.
	/// </summary>
	public static bool CompareWithCurrentLanguage( string aLanguageId )
	{
		string _LangShort = GetLanguageShortNameById( aLanguageId );
		return _LangShort == m_SelectedGameLanguageShort;
	}
}
