/*
 * Drives the loading screen by adding one preloader component at a time to this game object,
 * hooking its completion, error and offline events, and starting a coroutine that waits on it.
 * PreloadTemplate and PreloadAssetBundle each tear down the previous component first, so only one
 * preloader is active at once. The offline flag raised during template loading is handed to the
 * asset bundle preloader, so templates are expected to load first. Update polls the active
 * preloader's progression each frame and shows it on an inverted progress bar.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using com.garrarel.snowstorm.versioning.census;
using allalor.common.patterns;
using BelmeZa;

//--------------------------------------------------------------------------
public class Preloader : UIScreen
//--------------------------------------------------------------------------
{
	private float m_DisplayProgressionPercent = 0;
	public UIProgressBar	m_ProgressBar;
	public UILabel			m_LoadingLabel;

	public float m_MaxProgressionStep = 0.01f;
    private PreloaderContentBase m_PreloadContent;
    private PreloaderErrorCodes m_ErrorCode = PreloaderErrorCodes.NONE;

	public bool m_ForceTemplateVersion = false;

    private bool m_IsOnline = true;

    /// <summary>
    /// Templates fill the first share of the bar and asset bundles the rest: templates report 0 to
    /// 0.1, and asset bundles start at 0.1 and add up to 0.9, reaching 1.0.
    /// </summary>
    public float m_PreloaderTemplateLoadingRatio = 0.1f;
    public float m_PreloaderAssetBundleLoadingRatio = 0.9f;
    
	public int m_BestTemplateVersion = 0;

	public HardcodedLanguage m_LoadingText;

    //--------------------------------------------------------------------------
    public void Start()
    //--------------------------------------------------------------------------
    {       
		m_LoadingLabel.text = m_LoadingText.GetText();
    }

    //--------------------------------------------------------------------------
    public Coroutine PreloadAssetBundle()
    //--------------------------------------------------------------------------
    {        
        // Clearing first resets the error code and the bar, so a failure from an earlier run does
        // not carry into this one.
        DeletePreloadContent();

        PreloadContentAssetBundle preloaderContentAssetBundle = gameObject.AddComponent<PreloadContentAssetBundle>();

        // Carries whatever the last template run left; it stays true unless that run raised
        // OnOfflineDetected.
        preloaderContentAssetBundle.m_IsOnline = m_IsOnline;
        preloaderContentAssetBundle.m_MinimumProgression = m_PreloaderTemplateLoadingRatio;
        preloaderContentAssetBundle.m_ProgressionRatio = m_PreloaderAssetBundleLoadingRatio;
      
        preloaderContentAssetBundle.OnPreloadingCompleted += OnPreloadingCompleted;
        preloaderContentAssetBundle.OnPreloadingError += OnPreloadingError;

        preloaderContentAssetBundle.Init( ServerConnectionsAcess.Instance.GetCurrentServer() );

        m_PreloadContent = preloaderContentAssetBundle;

        // Callers can yield on the returned Coroutine to wait until the preloader completes or
        // reports an error.
        return StartCoroutine( WaitPreloadAssetContent() );
    }

    //--------------------------------------------------------------------------
    public Coroutine PreloadTemplate(GameObject a_GameObjectNotDestroyable, int a_MaxTemplateVersion = -1)
    //--------------------------------------------------------------------------
    {
        DeletePreloadContent();

        // Reset to online here; only the template preloader's OnOfflineDetected event turns it
        // off.
        m_IsOnline = true;

        PreloadContentTemplate preloaderContentTemplate = gameObject.AddComponent<PreloadContentTemplate>();
        
        preloaderContentTemplate.m_MinimumProgression = 0;
        // -1 means no forced maximum; for index 0 a positive value makes the template preloader
        // skip the version search and use that version directly.
        preloaderContentTemplate.m_MaxTemplateVersion = a_MaxTemplateVersion;
        preloaderContentTemplate.m_ProgressionRatio = m_PreloaderTemplateLoadingRatio;

        preloaderContentTemplate.OnPreloadingCompleted += OnPreloadingCompleted;
        preloaderContentTemplate.OnPreloadingError += OnPreloadingError;
        preloaderContentTemplate.OnOfflineDetected += OnOfflineDetected;
        
        preloaderContentTemplate.Init( ServerConnectionsAcess.Instance.GetCurrentServer(), a_GameObjectNotDestroyable );

        m_PreloadContent = preloaderContentTemplate;

        return StartCoroutine( WaitPreloadTemplateContent() );
    }

    void OnOfflineDetected()
    {
        m_IsOnline = false;
    }

    IEnumerator WaitPreloadAssetContent()
    {
        m_PreloadContent.StartPreloadContent(0);

        while (m_PreloadContent.IsPreloadingCompleted == false && m_PreloadContent.IsPreloaderError == false)
        {
            yield return 0;
        }
    }

    IEnumerator WaitPreloadTemplateContent()
    {
        // Each template index is loaded in turn; StartPreloadContent resets the completion flag,
        // so the inner wait tracks the new index rather than seeing the previous index's
        // completion.
        for (int i = 0; i < m_PreloadContent.NumberOfTemplate; ++i)
        {
            m_PreloadContent.StartPreloadContent(i);
            while (m_PreloadContent.IsPreloadingCompleted == false && m_PreloadContent.IsPreloaderError == false)
            {
                yield return 0;
            }
        }
    }

    //--------------------------------------------------------------------------
    public PreloaderErrorCodes ErrorCode
    //--------------------------------------------------------------------------
    {
        get { return m_ErrorCode; }
    }

    //--------------------------------------------------------------------------
    public bool IsFailedToLoad
    //--------------------------------------------------------------------------
    {
        get { return (m_ErrorCode != PreloaderErrorCodes.NONE); }
    }

    //--------------------------------------------------------------------------
    private void DeletePreloadContent()
    //--------------------------------------------------------------------------
    {
        // Events are unhooked before destroying, so the old component cannot change this screen's
        // error code or offline flag afterwards.
        if (m_PreloadContent != null)
        {
            m_PreloadContent.OnPreloadingCompleted -= OnPreloadingCompleted;
            m_PreloadContent.OnPreloadingError -= OnPreloadingError;
            m_PreloadContent.OnOfflineDetected -= OnOfflineDetected;

            Destroy(m_PreloadContent);
            m_PreloadContent = null;
        }

        m_ErrorCode = PreloaderErrorCodes.NONE;
        m_DisplayProgressionPercent = 0;
        // The bar is drawn inverted, as 1 minus progress, so a reset to zero progress shows 1.
        m_ProgressBar.value = 1 - m_DisplayProgressionPercent;
    }

    //--------------------------------------------------------------------------
    private void OnPreloadingError(PreloaderErrorCodes aErrorCode)
    //--------------------------------------------------------------------------
    {
        m_ErrorCode = aErrorCode;
    }

    //--------------------------------------------------------------------------
    private void OnPreloadingCompleted()
    //--------------------------------------------------------------------------
    {
    }
    
    //--------------------------------------------------------------------------
    private void Update()
    //--------------------------------------------------------------------------
    {	
        // Before a preloader starts, the bar stays at 1, the same as zero progress. Example: 5 of
        // 10 templates loaded with ratio 0.1 and minimum 0 gives progress 0.05 and a bar value of
        // 0.95.
        if (m_PreloadContent != null && m_PreloadContent.IsPreloaderStarted == true)
        {
			m_DisplayProgressionPercent = m_PreloadContent.LoadingProgression;
			m_ProgressBar.value         = 1- m_DisplayProgressionPercent;
        }
        else
        {
	    	m_ProgressBar.value         = 1;
        }
    }
}
