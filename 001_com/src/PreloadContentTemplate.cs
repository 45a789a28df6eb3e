using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using System.Linq;
using System.Globalization;
using allalor.common.patterns;

using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using BelmeZa;

//------------------------------------------------------------------------------
public class PreloadContentTemplate : PreloaderContentBase
//------------------------------------------------------------------------------
{
    private const float TIME_OUT_WWW = 5.0f;
    
    TemplateLoader mTemplateLoader;
    UnityJSONLoader<JSONLoadingScript> mJsonLoader;
    
    const int TemplateLoadingParallelism = 25;
    
    bool m_InProgress = false;
    float m_TimeSinceLastProgress = 0;
    private const int VERSION_TEST_STEP = 100;
    private GameObject m_GameObjectNotDestroyable;

    private const ushort RETRY_QUANTITY = 2;
    private const float RETRY_DELAY = 0.25f;
    private const float PROGRESS_TIMEOUT = 5.0f; // in seconds
        
    //--------------------------------------------------------------------------
    public override float LoadingProgression
    //--------------------------------------------------------------------------
    {
	    get
	    {
		    int totalTemplate = m_TotalTemplateToLoad;

		    if( totalTemplate == 0 )
		    {
			    //Null loading = everything loaded
			    totalTemplate = 1;
		    }
		    return Math.Min( ((float) m_TotalTemplateLoaded) / totalTemplate * m_ProgressionRatio + m_MinimumProgression, m_ProgressionRatio + m_MinimumProgression );
           
	    }
    }

    int m_TotalTemplateToLoad = 0;
    int m_TotalTemplateLoaded = 0;

    //--------------------------------------------------------------------------
    public void Init( ServerConnection aServerConnection, GameObject aGameObjectNotDestroyable )
    //--------------------------------------------------------------------------
    {
        Init( aServerConnection );

        m_GameObjectNotDestroyable	= aGameObjectNotDestroyable;

        m_ServerConnection			= aServerConnection;
    }

    int m_IndexToLoad = 0;
    int m_CurrentBestVersion = 0;
    int m_LastFailedVersion = 0;
    int m_LastTestedVersion = VERSION_TEST_STEP * 2;
    float m_TimeBeforeVersionTest = 0;
    int m_QuantityLoadingVersionTest = 0;
    public int m_MaxTemplateVersion = -1;
    CensusItemLoader<Template>.ILoadingState m_LoadingState;

    //--------------------------------------------------------------------------
    public override void StartPreloadContent(int aIndex)
    //--------------------------------------------------------------------------
    {
        m_IndexToLoad = aIndex;
        m_IsPreloaderStarted = true;
        m_IsPreloaderCompleted = false;

        InitCheckVersion();
        
        if (m_MaxTemplateVersion > 0 && aIndex == 0)
        {
            m_CurrentBestVersion = m_MaxTemplateVersion;
            CheckOfflineAndLoadCensus();
        }
        else
        {
            Debug.Log("PAL :: Test Internet Connection :: " + MonoSingleton<DSPManager>.Instance.CheckForInternetConnection());
            FoundBestCensusVersion();
        }
    }

    
    public bool m_MaxTemplateVersionTested = false;

    //--------------------------------------------------------------------------
    private void InitCheckVersion()
    //--------------------------------------------------------------------------
    {
        m_QuantityLoadingVersionTest = 0;
        m_CurrentBestVersion = 0;
        m_LastFailedVersion = -1;
        m_LastTestedVersion = VERSION_TEST_STEP * 2;
        m_TimeBeforeVersionTest = Time.realtimeSinceStartup;
    }

    //--------------------------------------------------------------------------
    private void FoundBestCensusVersion()
    //--------------------------------------------------------------------------
    {
        if (m_MaxTemplateVersion != -1 && m_IndexToLoad == 0)
        {
            if (!m_MaxTemplateVersionTested)
            {
                m_MaxTemplateVersionTested = true;
                StartCoroutine(CheckIsAvailableCensusVersion(m_MaxTemplateVersion));
            }
            else
            {
                CheckOfflineAndLoadCensus();
            }
        }
        else if (m_LastFailedVersion < 0 || (m_CurrentBestVersion + 1 < m_LastFailedVersion))
        {
            if (m_LastFailedVersion > 0)
            {
                m_LastTestedVersion = m_LastFailedVersion - ((m_LastFailedVersion - m_CurrentBestVersion) / 2);
            }
            else
            {
                m_LastTestedVersion -= ((m_LastTestedVersion - m_CurrentBestVersion) / 2);
            }

            StartCoroutine(CheckIsAvailableCensusVersion(m_LastTestedVersion));
        }
        else
        {
            CheckOfflineAndLoadCensus();
        }
    }
    
    //--------------------------------------------------------------------------
    void CheckOfflineAndLoadCensus()
    //--------------------------------------------------------------------------
    {
        int currentTemplateVersion = MonoSingleton<PlayerProfile>.Instance.GetTemplateVersion(m_IndexToLoad);

        if (MonoSingleton<DSPManager>.Instance.CheckForInternetConnection() == false || m_CurrentBestVersion == 0 || m_CurrentBestVersion < currentTemplateVersion)
        {
            OfflineDetected();

            // When offline, it is best not to fail what could be a slow connection. So if we found ourselves offline, we just take the current version.
            m_CurrentBestVersion = currentTemplateVersion;
        }
        
        if (m_CurrentBestVersion < 0)
        {
            // When we don't have a valid template due to the lack of connection and a local version.
            PreloadingError(PreloaderErrorCodes.NO_TEMPLATE_AND_OFFLINE);
            return;
        }

        float totalTimeToTestVersion  = Time.realtimeSinceStartup - m_TimeBeforeVersionTest;
        Debug.Log("Version found :: [B=" + m_CurrentBestVersion + ", F=" + m_LastFailedVersion + ", TQ=" + m_QuantityLoadingVersionTest + ", TT=" + totalTimeToTestVersion + "]");

        AnalyticsUtils.ReportLoadingVersionTemplateTime(totalTimeToTestVersion);
        AnalyticsUtils.ReportLoadingVersionTemplateQuantity(m_QuantityLoadingVersionTest);
                    
        if (m_CurrentBestVersion >= m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_MinCensusValidVersion)
        {
            LoadCensus();
        }
        else
        {
            PreloadingError(PreloaderErrorCodes.TEMPLATE_LESS_THAN_MINIMUM_VERSION);
        }

    }

    private IEnumerator CheckIsAvailableCensusVersion(int aVersion)
    {
        m_QuantityLoadingVersionTest++;
        string basePath		= m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CDNTemplate;
		string censusPath	= BuildCensusPath(aVersion);

		string path = basePath + censusPath;
		                    
		using ( WWW loader = new WWW(Uri.EscapeUriString(path) + TimeSpanWWW() ) )
        {
            float timeoutTime = Time.realtimeSinceStartup + TIME_OUT_WWW;
            bool checkTimeout = false;

            while (checkTimeout == false && loader.isDone == false && string.IsNullOrEmpty(loader.error))
            {
                checkTimeout = (Time.realtimeSinceStartup >= timeoutTime);
                yield return 0; 
            }

            if (checkTimeout == true)
            {
                OnTestCensusVersionResult(false);
                yield break;
            }
            else if (string.IsNullOrEmpty(loader.error) == false)
            {
                OnTestCensusVersionResult(false);
            }
            else
            {
                CheckForServerTime(loader);
                OnTestCensusVersionResult(true);
            }
        }
    }

    private string TimeSpanWWW()
    {
        return "?p=" + DateTime.Now.ToString("yyyyMMddHHmmssffff");

    }

    private void CheckForServerTime(WWW aLoader)
    {
        if(aLoader.responseHeaders != null)
        {
            string	dateTime;
            bool	isFound	= aLoader.responseHeaders.TryGetValue("DATE", out dateTime);
            if(isFound && MonoSingleton<TimeProfile>.Instance.IsTimeFromServerSetted == false)
            {
                DateTime time;
                if (DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    MonoSingleton<TimeProfile>.Instance.SetServerTime(time);
                }
            }
        }
    }
    
    //--------------------------------------------------------------------------
    private void OnTestCensusVersionResult(bool aVersionFound)
    //--------------------------------------------------------------------------
    {
        if(aVersionFound)
        {
            if (m_MaxTemplateVersion != -1 && m_IndexToLoad == 0)
            {
                m_CurrentBestVersion = m_MaxTemplateVersion;
            }
            else
            {
                m_CurrentBestVersion = m_LastTestedVersion;
                m_LastTestedVersion += VERSION_TEST_STEP * 2;
            }
        }
        else
        {
            m_LastFailedVersion = m_LastTestedVersion;
        }

        FoundBestCensusVersion();
    }

    //--------------------------------------------------------------------------
    void LoadCensus()
    //--------------------------------------------------------------------------
    {
        mTemplateLoader		= new TemplateLoader(TemplateLoadingParallelism);
		mJsonLoader			= new UnityJSONLoader<JSONLoadingScript>(m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CDNTemplate, m_GameObjectNotDestroyable, RETRY_QUANTITY, RETRY_DELAY);

		string newCensusPath = BuildCensusPath(m_CurrentBestVersion);
        if (m_IndexToLoad == 0)
        {
            CensusCache.Instance.Clear();
            TemplateManager.Instance.TemplateCache.Clear();
        }
		CensusLoadingUtils.Load(newCensusPath, m_CurrentBestVersion, mJsonLoader, (bool aSuccess) => { LoadCensusSuccess(aSuccess); });
    }

    //--------------------------------------------------------------------------
    void LoadCensusSuccess(bool aSuccess)
    //--------------------------------------------------------------------------
    {
		if ( ! aSuccess )
		{
            PreloadingError(PreloaderErrorCodes.CENSUS_FAILED_TO_LOAD);
			return;
		}

		var newCensusItems	= CensusCache.Instance.Cache.Values;

        if (m_IndexToLoad == 0)
        {
            FindAssetBundlePath();
        }
           
        var newTemplates	= newCensusItems.Where(ci => ci.CensusItemType == "TEMPLATE");
		LoadTemplate( newTemplates );
    }

    //--------------------------------------------------------------------------
	void LoadTemplate( IEnumerable<CensusItem> aNewOrUpdatedTemplates )
    //--------------------------------------------------------------------------
	{
		m_TotalTemplateToLoad += aNewOrUpdatedTemplates.Count();
        Debug.Log("LoadTemplate :: m_TotalTemplateToLoad = " + m_TotalTemplateToLoad);

        m_InProgress = true;
        m_TimeSinceLastProgress = Time.realtimeSinceStartup;
		m_LoadingState = mTemplateLoader.Load( aNewOrUpdatedTemplates, mJsonLoader,
		    CallBackTemplateCompleted, CallBackTemplateProgress );
	}

    //--------------------------------------------------------------------------
	void CallBackTemplateProgress(CensusItem aCensusItem, Template aTemplate)
    //--------------------------------------------------------------------------
	{       
        m_TimeSinceLastProgress = Time.realtimeSinceStartup;

		if ( aTemplate == null )
		{
            m_InProgress = false;

			Debug.Log("CallBackTemplateProgress :: TEMPLATE_FAILED_TO_LOAD :: " + aCensusItem.Path);
            m_LoadingState.Cancel();

            PreloadingError(PreloaderErrorCodes.TEMPLATE_FAILED_TO_LOAD);
			return;
		}

        m_TotalTemplateLoaded++;
    }

    //--------------------------------------------------------------------------
	void CallBackTemplateCompleted(CensusItemLoader<Template>.ILoadingState aState)
    //--------------------------------------------------------------------------
	{
        m_InProgress = false;

		if ( aState.Success )
		{
            int lastCompatibleTemplateVersion	= AppVersionVerificator.LastTemplateCompatibleVersionForCurrentAppVersion;
            bool lastCompatibleVersionIsValid	= lastCompatibleTemplateVersion > 0;
            bool bestVersionGreaterThanLastCompatibleVersion	= m_CurrentBestVersion > lastCompatibleTemplateVersion;

            if (!bestVersionGreaterThanLastCompatibleVersion || !lastCompatibleVersionIsValid || m_MaxTemplateVersion != -1 || m_IndexToLoad > 0) 
                //If I'm on the pending release build, I must have selected a compatible template version
            {
                MonoSingleton<PlayerProfile>.Instance.SetTemplateVersion(m_IndexToLoad, m_CurrentBestVersion);
                MonoSingleton<PlayerProfile>.Instance.SaveAll();
                PreloadingCompleted();
            }
            else
            {
                m_CurrentBestVersion	= lastCompatibleTemplateVersion;
                PreloadingError(PreloaderErrorCodes.NO_COMPATIBLE_TEMPLATE_VERSION);
            }
		}
        else
        {
            PreloadingError(PreloaderErrorCodes.TEMPLATE_FAILED_TO_LOAD);
        }
        
	}
    
    //--------------------------------------------------------------------------
	IEnumerable<CensusItem> FilterNewAndAddedCensusItems( IEnumerable<CensusItem> oldCensusItems, IEnumerable<CensusItem> newCensusItems )
    //--------------------------------------------------------------------------
	{
		var oldVersionsById = oldCensusItems.ToDictionary( ci => ci.Id, ci => ci.Version );
        return newCensusItems.Where( item => 
		{
			int oldVersion;
			if ( oldVersionsById.TryGetValue( item.Id, out oldVersion ) ) return item.Version > oldVersion;
			return true; // New Item
		});
    }

    //--------------------------------------------------------------------------
	string BuildCensusPath( int aCensusVersion )
    //--------------------------------------------------------------------------
	{
		return string.Format( m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CensusPath, aCensusVersion );
	}
    
    //--------------------------------------------------------------------------
	string CurrentPlatform
    //--------------------------------------------------------------------------
	{
		get
		{
			#if !_STANDALONE 
			return "Android";
			#else
			return "StandaloneWindows";
			#endif
		}
	}
    
    //--------------------------------------------------------------------------
	void FindAssetBundlePath()
    //--------------------------------------------------------------------------
	{
		var assetCensusItems = CensusCache.Instance.GetByCensusItemType( "ASSET" );
		foreach ( var aci in assetCensusItems ) 
		{
			if ( aci.Id.Contains( CurrentPlatform ) ) 
			{
				string assetPath = m_ServerConnection.m_Server.m_CensusInfo[m_IndexToLoad].m_CDNTemplate + aci.Path;
				GameClientInfo.SetAssetBundleFullPath( assetPath );
				return;
			}
		}
	}

    //--------------------------------------------------------------------------
	void Update()
    //--------------------------------------------------------------------------
	{
		TimeOutCheck();
    }

    //--------------------------------------------------------------------------
	void TimeOutCheck()
    //--------------------------------------------------------------------------
	{
        if (m_InProgress == true)
        {
            float currentTime = Time.realtimeSinceStartup;

            if (currentTime - m_TimeSinceLastProgress >= PROGRESS_TIMEOUT)
            {
                if (MonoSingleton<DSPManager>.Instance.CheckForInternetConnection() == false)
                {
                    if (m_LoadingState != null)
                    {
                        m_InProgress = false;
                        m_LoadingState.Cancel();
                        PreloadingError(PreloaderErrorCodes.TEMPLATE_FAILED_TO_LOAD);
                    }
                }
            }
        }
    }
}
