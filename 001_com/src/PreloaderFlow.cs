/*
 * Runs one preloading job at a time. Each Preload call destroys any previous loader component,
 * adds a fresh one to this GameObject, subscribes to its events and returns a coroutine that waits
 * until the loader completes or fails. Update moves the displayed progress toward the loader's
 * reported progression by at most m_MaxProgressionStep per frame and pushes it to the loading
 * transition. The completion and error callbacks stop these progress updates, and an error code is
 * kept for callers to read through ErrorCode and IsFailedToLoad. Template loading can clear
 * m_IsOnline, and later asset bundle loads pass that flag on.
 */
using System.Collections;
using UnityEngine;

public class PreloaderFlow : MonoBehaviour
{
	/// <summary>
	/// Added once per frame while the display lags, so at 0.01 going from 0 to 1 takes 100 frames.
	/// </summary>
	public float m_MaxProgressionStep = 0.01f;

	private float m_DisplayProgressionPercent;

	private PreloaderContentBase m_PreloadContent;

	private PreloaderErrorCodes m_ErrorCode = PreloaderErrorCodes.NONE;

	private bool m_IsOnline = true;

	private bool m_UpdateProgress = true;

	public PreloaderErrorCodes ErrorCode => m_ErrorCode;

	public bool IsFailedToLoad => m_ErrorCode != PreloaderErrorCodes.NONE;

	public Coroutine PreloadAssetBundle()
	{
		m_UpdateProgress = true;
		DeletePreloadContent();
		PreloadContentAssetBundle preloadContentAssetBundle = base.gameObject.AddComponent<PreloadContentAssetBundle>();
		preloadContentAssetBundle.m_IsOnline = m_IsOnline;
		preloadContentAssetBundle.OnPreloadingCompleted += OnPreloadingCompleted;
		preloadContentAssetBundle.OnPreloadingError += OnPreloadingError;
		preloadContentAssetBundle.Init(ServerConnectionsAcess.Instance.GetCurrentServer());
		m_PreloadContent = preloadContentAssetBundle;
		return StartCoroutine(WaitPreloadAssetContent());
	}

	public Coroutine PreloadTemplate(GameObject a_GameObjectNotDestroyable)
	{
		m_UpdateProgress = true;
		DeletePreloadContent();
		PreloadContentTemplate preloadContentTemplate = base.gameObject.AddComponent<PreloadContentTemplate>();
		preloadContentTemplate.OnPreloadingCompleted += OnPreloadingCompleted;
		preloadContentTemplate.OnPreloadingError += OnPreloadingError;
		preloadContentTemplate.OnOfflineDetected += OnOfflineDetected;
		preloadContentTemplate.Init(ServerConnectionsAcess.Instance.GetCurrentServer(), a_GameObjectNotDestroyable);
		m_PreloadContent = preloadContentTemplate;
		return StartCoroutine(WaitPreloadTemplateContent());
	}

	private void OnOfflineDetected()
	{
		m_IsOnline = false;
	}

	private IEnumerator WaitPreloadAssetContent()
	{
		m_PreloadContent.StartPreloadContent(0);
		while (!m_PreloadContent.IsPreloadingCompleted && !m_PreloadContent.IsPreloaderError)
		{
			yield return 0;
		}
	}

	private IEnumerator WaitPreloadTemplateContent()
	{
		// Templates load one index after another; the next starts only once the current one
		// reports completion or an error.
		for (int i = 0; i < m_PreloadContent.NumberOfTemplate; i++)
		{
			m_PreloadContent.StartPreloadContent(i);
			while (!m_PreloadContent.IsPreloadingCompleted && !m_PreloadContent.IsPreloaderError)
			{
				yield return 0;
			}
		}
	}

	private void DeletePreloadContent()
	{
		if (m_PreloadContent != null)
		{
			// Unsubscribes before destroying, so late events from the old loader no longer change
			// this flow's state.
			m_PreloadContent.OnPreloadingCompleted -= OnPreloadingCompleted;
			m_PreloadContent.OnPreloadingError -= OnPreloadingError;
			m_PreloadContent.OnOfflineDetected -= OnOfflineDetected;
			UnityEngine.Object.Destroy(m_PreloadContent);
			m_PreloadContent = null;
		}
		// Every new preload starts from no error and zero progress, and the bar is reset at once.
		m_ErrorCode = PreloaderErrorCodes.NONE;
		m_DisplayProgressionPercent = 0f;
		LoadingTransitionManager.Instance.SetProgression(m_DisplayProgressionPercent);
	}

	private void OnPreloadingError(PreloaderErrorCodes aErrorCode)
	{
		m_UpdateProgress = false;
		m_ErrorCode = aErrorCode;
	}

	private void OnPreloadingCompleted()
	{
		m_UpdateProgress = false;
	}

	private void Update()
	{
		if (m_UpdateProgress && m_PreloadContent != null && m_PreloadContent.IsPreloaderStarted)
		{
			// The display only moves upward and can pass the target by up to one step, e.g. 0.995
			// + 0.01 = 1.005.
			if (m_DisplayProgressionPercent < m_PreloadContent.LoadingProgression)
			{
				m_DisplayProgressionPercent += m_MaxProgressionStep;
			}
			LoadingTransitionManager.Instance.SetProgression(m_DisplayProgressionPercent);
		}
	}
}
