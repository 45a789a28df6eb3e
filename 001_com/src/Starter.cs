/*
 * Runs the game's startup sequence as one coroutine that Init starts. It sets up server
 * connections and shows a preloader screen. It then downloads versions.json to check for a newer
 * app version and, if the app is out of date, waits until the player closes an update popup. Next
 * it preloads the template and the asset bundles; the first failure shows an error screen and ends
 * the sequence. On success it loads localization, sound banks and voice-over banks, applies
 * first-run or login unlocks, shows the touch screen and changes level to the title scene.
 * OnUpdatePopupCallBack and DownloadAppVersionJson report back to PreloadingGame through
 * m_UpdatePopupClosed and m_DownloadAppVersionJsonSuccess, which the main sequence reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BelmeZa;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.config.ai;
using com.garrarel.dinotrux.config.content;

public class Starter : SceneStarterBase {

    public RData m_TitleScreenScene;
    public EScreen m_DefaultScreenToLoad;
    public allalor.common.log.LogLevel m_SnowstormLogLevel;

	/// <summary>
	/// Set once the update popup has been shown, so the version check in PreloadingGame cannot
	/// prompt a second time.
	/// </summary>
	private bool m_UpdatePopupPrompted;
	/// <summary>
	/// Written only by OnUpdatePopupCallBack; the wait loop in PreloadingGame yields each frame
	/// until this becomes true.
	/// </summary>
	private bool m_UpdatePopupClosed;
    /// <summary>
    /// Per-language texts for the update popup; GetText picks one entry from each list by the
    /// device system language.
    /// </summary>
    public List<FirstLoadingContent> m_UpdateTitleText;
    public List<FirstLoadingContent> m_UpdateDescriptionText;
    public List<FirstLoadingContent> m_UpdateButtonText;

	/// <summary>
	/// Outcome of the last DownloadAppVersionJson run, read right after that coroutine finishes to
	/// decide whether to save the version file to disk.
	/// </summary>
	private bool m_DownloadAppVersionJsonSuccess;

	public string m_ForceSceneToLoad = string.Empty;

    /// <summary>
    /// When false, the preloader, version check, template and asset bundle steps are all skipped,
    /// and localization loads with assetBundleLoaded false.
    /// </summary>
    public bool m_LoadTemplate = true;

	/// <summary>
	/// Gets the time span www input so that every request will be distincted to prevent caching the old values.
	/// </summary>
	/// <returns>The span www input.</returns>
	private string TimeSpanWWW()
	{
		// The format yields 18 digits down to ten-thousandths of a second, so two requests within
		// the same 0.1 ms would get the same suffix.
		return "?p=" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
	}
	
	protected override void Init()
	{
		StartCoroutine(PreloadingGame());
	}
	
	IEnumerator PreloadingGame()
	{
		// Loading continues while the app is unfocused and the screen never sleeps during startup;
		// runInBackground is turned off again just before the title scene loads.
		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        bool downloadAssetBundle = false;

        downloadAssetBundle = true;

        Application.targetFrameRate = 60; // cap FPS at 60

		// Must finish first, because GetCurrentServer is read by the census lookup and by
		// DownloadAppVersionJson.
		yield return StartCoroutine(ServerConnectionsAcess.Instance.Init());
		
		Preloader preloader = null;
		
		
		allalor.common.log.Log.Level = m_SnowstormLogLevel;
		
		if ( m_LoadTemplate )
		{
			if (preloader == null)
			{
				Coroutine<UIScreen> uiScreenCoroutine = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.Preloader].m_Screen);
				yield return uiScreenCoroutine;
				preloader = (Preloader)uiScreenCoroutine.Value;
			}

			//pre-load Appversionfile  from local resource (to get latest json version)
			bool appVersionFileLocalLoaded = AppVersionVerificator.LoadAppVersionJsonLocal();
			// Stays -1 when no local version file could be loaded; otherwise it takes the latest
			// template version listed in that file, and it is passed as the third argument to
			// FindBestCensusVersion.
			int minCensus = -1;
			if ( appVersionFileLocalLoaded )
			{
				minCensus = AppVersionVerificator.LatestTemplateVersion();
			}


			CensusVersionFinder censusVersionFinder = new CensusVersionFinder();
			censusVersionFinder.RequestServerTime();
			
			CensusVersion bestCensusVersion = censusVersionFinder.FindBestCensusVersion(ServerConnectionsAcess.Instance.GetCurrentServer(),
			                                                                            0,
			                                                                            minCensus);

			// see if there's a new app version, even when it's a minor change or only an asset-bundle change
			if (bestCensusVersion.m_Online)
			{
				// Only when the server reports online; a successful download is saved so the next
				// launch's local load starts from the newer data.
				yield return StartCoroutine(DownloadAppVersionJson(bestCensusVersion.m_BestCensusVersion));
				if (m_DownloadAppVersionJsonSuccess)
				{
					AppVersionVerificator.SaveAppVersionJsonOnDisk();
				}
			}
			
			// The popup needs all three conditions: not yet prompted, an internet connection, and
			// an out-of-date app version; it is shown with an empty second button text.
			if (!m_UpdatePopupPrompted && MonoSingleton<DSPManager>.Instance.CheckForInternetConnection()&& !AppVersionVerificator.IsAppVersionUpToDate())
			{
				string currentVersion = AppVersionVerificator.CurrentVersionString;
				string lastVersion = AppVersionVerificator.LatestVersionString;
				string title = GetText(m_UpdateTitleText);
				string description = GetText(m_UpdateDescriptionText);
				// Example: "Version {0}\n{1}" with literal backslash-n, current "1.2" and latest
				// "1.3" becomes "Version 1.2", a real line break, then "1.3".
				description = description.Replace("{0}", currentVersion);
				description = description.Replace("{1}", lastVersion);
				description = description.Replace("\\n", "\n");
				string buttonText = GetText(m_UpdateButtonText);


				MonoSingleton<PopupManager>.Instance.ShowDefaultConfirmationPopup(title,
				                                                                  description,
				                                                                  buttonText,
				                                                                  string.Empty,
				                                                                  OnUpdatePopupCallBack);
				m_UpdatePopupPrompted = true;
				
				// Yields one frame at a time until the popup callback fires, then pauses two more
				// seconds before the template load.
				while(!m_UpdatePopupClosed)
				{
					yield return null;
				}
				
				yield return new WaitForSeconds(2.0f);
			}

            // Caps the template version at the last one compatible with the running app version.
            int maxTemplateVersion = AppVersionVerificator.LastTemplateCompatibleVersionForCurrentAppVersion;

            yield return preloader.PreloadTemplate(m_ApplicationManagerGO,
				                                   maxTemplateVersion
				                                   );
			
			// The error screen coroutine is started but not awaited, the preloader is hidden and
			// the sequence stops, so the title scene is never loaded.
			if (preloader.IsFailedToLoad)
			{
				Debug.LogError("Preloader failed to Load the template :: " + preloader.ErrorCode);
                StartCoroutine(ShowFailedToLoadScreen(preloader.ErrorCode));
				ScreenManager.Instance.HideScreen(preloader);
				yield break;
			}
		} 
        // Because downloadAssetBundle is set to true above, this depends only on m_LoadTemplate.
        bool assetBundleLoaded = m_LoadTemplate && downloadAssetBundle;


        if (assetBundleLoaded)
        {
			if (preloader == null)
			{
				Coroutine<UIScreen> uiScreenCoroutine = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.Preloader].m_Screen);
				yield return uiScreenCoroutine;
				preloader = (Preloader)uiScreenCoroutine.Value;
			}

            yield return preloader.PreloadAssetBundle();

            // Same failure handling as the template step: error screen, hide the preloader, stop.
            if (preloader.IsFailedToLoad)
            {
                Debug.LogError("Preloader failed to Load the Asset bundle :: " + preloader.ErrorCode);
                StartCoroutine(ShowFailedToLoadScreen(preloader.ErrorCode));
				ScreenManager.Instance.HideScreen(preloader);
                yield break;
            }
        }


        // Localization is read from the asset bundles only when they were loaded.
        yield return MonoSingleton<LocalizationManager>.Instance.LoadLocalization(assetBundleLoaded);
		
		// Add the language after localization is loaded.
		MonoSingleton<CheatModule>.Instance.AddCheatLanguage();

		// hide the preloaderscreen here before going live!
		
		if (preloader != null)
		{
			ScreenManager.Instance.HideScreen(preloader);
		}
		
		
		// Holds at most the main music and UI sound banks; LoadSoundBanks is skipped when neither
		// has resource data.
		List<SoundBankInfo> toLoad = SoundListToLoad();

        if (toLoad.Count > 0)
        {
            yield return MonoSingleton<AudioManager>.Instance.LoadSoundBanks(toLoad);
        }

        List<RData> listVO = TGlobalConfigHelper.GetListGlobalVO();
        // Voice-over banks are loaded one after another, each awaited before the next.
        foreach (RData voRData in listVO)
        {
            yield return MonoSingleton<VoiceOverPlayer>.Instance.LoadSoundBankByRdata(voRData);
        }
		
		
		// Unlocks and the first-run defaults are applied before any interactive screen appears.
		CheckFirstLoading();
		
		Coroutine<UIScreen> touchScreenCoroutine = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.TouchScreen].m_Screen);
		yield return touchScreenCoroutine;
		
		// setting runInBackground to false caps the FPS at 60 and prevents frame-rate spiking during gameplay
		Application.runInBackground = false;
		Debug.Log("Start Game Completed :: Change to Title Screen");
		ScreenManager.Instance.ChangeLevel(m_TitleScreenScene);
	}
	
	/// <summary>
	/// Accepting opens the app's store page; either answer sets the closed flag that releases the
	/// wait loop.
	/// </summary>
	private void OnUpdatePopupCallBack(bool aAccept, object[] aParams)
	{
		if (aAccept)
		{
			AppVersionVerificator.OpenAppUrl();
		}
		
		m_UpdatePopupClosed = true; 
	}
	
	/// <summary>
	/// A bank whose RData is null or empty is left out, so the list can be empty.
	/// </summary>
	private List<SoundBankInfo> SoundListToLoad()
	{
		List<SoundBankInfo> toReturn = new List<SoundBankInfo>();
		
		SoundBankInfo soundBanke = ResourcesPaths.SoundBankInfoFromSoundBank(SoundBank.MainMusic);
		if(!RData.IsNullOrEmpty(soundBanke.m_RData))
        {
			toReturn.Add(soundBanke);
        }
		
		soundBanke = ResourcesPaths.SoundBankInfoFromSoundBank(SoundBank.UISFX);
		if(!RData.IsNullOrEmpty(soundBanke.m_RData))
        {
			toReturn.Add(soundBanke);
        }
		
		return toReturn;
	}


    /// <summary>
    /// Waits until the failure screen is ready, hands it the error code, then hides the full
    /// loading transition.
    /// </summary>
    IEnumerator ShowFailedToLoadScreen(PreloaderErrorCodes aErrorCode)
    {
		Coroutine<UIScreen> uiScreen = ScreenManager.Instance.ShowAndGetScreen(EScreenMap.Value[EScreen.FirstLoadingFailed].m_Screen);
		yield return uiScreen.coroutine;
        
		FirstLoadingFailed firstLoadingFailed = (FirstLoadingFailed)uiScreen.Value;
		firstLoadingFailed.Init(aErrorCode);

		MonoSingleton<LoadingTransitionManager>.Instance.HideLoadingTransitionFull();
    }
	
	/// <summary>
	/// Base unlocks run on every launch. With saved data and a logged-in player, the logged unlocks
	/// are added. Without saved data, starting ore and default selections are given and both
	/// profiles are saved. Unlocks are saved in every case.
	/// </summary>
	public void CheckFirstLoading()
	{
        TContentCreationConfigHelper.UnlockItems();
        TContentCreationConfigHelper.UnlockSkins();
		
		if (PlayerProfile.Instance.HaveSavedData)
        {
			if(PlayerProfile.Instance.GetIsLogged())
			{
				// if the saved data exist and the player is actually logged
                TContentCreationConfigHelper.UnlockLoggedItems();
                TContentCreationConfigHelper.UnlockLoggedSkins();
			}
		}
		else
		{		
            TContentCreationConfigHelper.GiveDefaultItems();
            TContentCreationConfigHelper.SelectDefaultItems();
			PlayerProfile.Instance.SaveAll();
			CharacterProfiles.Instance.SaveAll();
		}
		
		Unlocks.Instance.SaveAll();
    }
	
	
	
	// Gets the text for a given system language
	// itemList serves as a mini dictionary
	private string GetText(List<FirstLoadingContent> itemList)
	{
		// A null or empty list gives an empty string, which the popup then shows.
		if (itemList == null || itemList.Count == 0)
		{
			return string.Empty;
		}
		
		SystemLanguage preferredLanguage = Application.systemLanguage;
		
		// Example: entries for English then French on a German device match nothing, so the
		// English text is returned.
		foreach (FirstLoadingContent curProp in itemList)
		{
			if (curProp.m_SystemLanguage == preferredLanguage)
			{
				return curProp.m_Text;
			}
		}
		
		// default to the first entry
		return itemList[0].m_Text;
	}
	

	// downloads the new app version info (including description and url to new App Build)
	IEnumerator DownloadAppVersionJson(int bestTemplateVersion)
	{
		// Reset first, so any failure path leaves the flag false.
		m_DownloadAppVersionJsonSuccess=false;
		
		ServerConnection serverConnection = ServerConnectionsAcess.Instance.GetCurrentServer();
		// Reads only the first census info entry of the current server.
		string basePath = serverConnection.m_Server.m_CensusInfo[0].m_CDNTemplate;
		string censusPath = BuildCensusPath(serverConnection.m_Server.m_CensusInfo[0].m_CensusPath, bestTemplateVersion);
		// Example: censusPath "census/{0}/data.json" with version 12 becomes
		// "census/12/data.json", and is then cut after the last slash to
		// "census/12/versions.json".
		string appVersionPath = censusPath.Substring(0, censusPath.LastIndexOf("/")+1);
		appVersionPath += "versions.json";

		string path = basePath + appVersionPath;
		// The URL is escaped, then given the timestamp query so each request differs.
		WWW loader = new WWW(Uri.EscapeUriString(path) + TimeSpanWWW());
		yield return loader;
		
		// Success means the error is null or empty; only then is the text parsed into
		// AppVersionVerificator.
		m_DownloadAppVersionJsonSuccess = string.IsNullOrEmpty (loader.error);
		if (m_DownloadAppVersionJsonSuccess)
		{
			AppVersionVerificator.LoadAppVersionJson(loader.text);
		}
	}

	
	/// <summary>
	/// Builds the census path, inserting the given template version in the URL.
	/// </summary>
	/// <returns>The census path.</returns>
	/// <param name="censusPath">Census path.</param>
	private string BuildCensusPath(string censusPath, int bestTemplateVersion)
	{
		// string.Format throws a FormatException if censusPath holds a placeholder index above
		// {0}.
		return string.Format(censusPath, bestTemplateVersion);
	}

}
