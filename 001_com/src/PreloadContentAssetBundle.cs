/*
 * Runs the asset-bundle step of a preload sequence as a coroutine and reports through the base
 * class's completion and error events. Offline, it only checks the locally known bundle version
 * against the client's minimum. Online, it does four things in order: it refreshes data from the
 * configured root, checks for updates, and downloads all bundles if the update size is positive.
 * Error handlers are swapped around each phase and set a shared flag, which stops completion from
 * being reported.
 */
using UnityEngine;
using System.Collections;
using System;

public class PreloadContentAssetBundle : PreloaderContentBase
{
    /// <summary>
    /// Chooses the branch taken by AssetBundleLoading; when false, no network call is made and only
    /// the cached version is checked.
    /// </summary>
    public bool m_IsOnline = false;
    /// <summary>
    /// Set by either error handler while a loader call is pending; reset at each start so a
    /// previous failure does not block a new run.
    /// </summary>
    private bool m_HasAssetBundleError = false;

    public PreloadContentAssetBundle()
    {
    }

    public override float LoadingProgression
    {
        get
        {
            // Once completed, this reports the full slice. For example, minimum 0.5 and ratio 0.25
            // give 0.75.
            if (m_IsPreloaderCompleted)
            {
                return m_MinimumProgression + m_ProgressionRatio;
            }
            else
            {
                // Maps download progress into this preloader's slice, capped at its top. For
                // example, progress 0.4 with minimum 0.5 and ratio 0.25 gives 0.4*0.25+0.5 = 0.6.
                return Math.Min(BelmeZa.ResourcesLoader.Instance.DownloadProgress * m_ProgressionRatio + m_MinimumProgression, 
                    m_MinimumProgression + m_ProgressionRatio);
            }
        }
    }
    public override void StartPreloadContent(int aIndex)
    {
        base.StartCoroutine(AssetBundleLoading());
    }

    private IEnumerator AssetBundleLoading()
    {
        m_IsPreloaderStarted = true;
        m_IsPreloaderCompleted = false;
        m_HasAssetBundleError = false;

        // The config is loaded before the offline branch because that branch reads
        // AssetBundleVersion from the loader immediately afterwards.
        BelmeZa.ResourcesLoader.Instance.LoadConfig();

        if (!m_IsOnline)
        {
            // A non-positive cached version means no bundle is present. A negative client minimum,
            // or a cached version below it, is reported as too old.
            if (BelmeZa.ResourcesLoader.Instance.AssetBundleVersion <= 0)
            {
                PreloadingError(PreloaderErrorCodes.NO_ASSETBUNDLE_AND_OFFLINE);
            }
            else if ((GameClientInfo.AssetBundleVersion < 0) || (BelmeZa.ResourcesLoader.Instance.AssetBundleVersion < GameClientInfo.AssetBundleVersion))
            {
                PreloadingError(PreloaderErrorCodes.SERVER_ASSET_BUNDLE_VERSION_LESS_THAN_MIN);
            }
            else
            {
                PreloadingCompleted();
            }
            yield break;
        }

		BelmeZa.AssetBundleSettings settings = CreateAssetbunbleConfiguration();
        yield return BelmeZa.ResourcesLoader.Instance.UpdateRData(settings);
        // The include list is set only after UpdateRData returns and before CheckForUpdates uses
        // the same settings object.
        settings.m_IncludedAssetbundles = TAssetBundleConfigHelper.GetAllAssetBundleRegex();

        // Removing the download handler first means only the update-check handler reacts during
        // the check. Removing an unsubscribed handler does nothing.
        BelmeZa.ResourcesLoader.OnAssetBundleError -= HandleOnAssetBundleLoadError;
        BelmeZa.ResourcesLoader.OnAssetBundleError += HandleOnCheckForUpdatesError;

        Debug.Log("PAL :: Start Asset Bundle Loading " + UnityEngine.Time.frameCount);
        
            yield return BelmeZa.ResourcesLoader.Instance.CheckForUpdates(settings);

        Debug.Log("PAL :: Start Asset Bundle Loading Completed" + UnityEngine.Time.frameCount);

        BelmeZa.ResourcesLoader.OnAssetBundleError -= HandleOnCheckForUpdatesError;
        // If the check failed, the handler has already reported the error, so the coroutine stops
        // without downloading.
        if (m_HasAssetBundleError)
        {
            yield break;
        }
        BelmeZa.ResourcesLoader.OnAssetBundleError += HandleOnAssetBundleLoadError;
        // Bundles are downloaded only when the check found a positive update size; otherwise the
        // coroutine goes straight to completion.
        if (BelmeZa.ResourcesLoader.Instance.UpdateSize > 0)
        {
            Debug.Log("PAL :: Start ResourcesLoader.Instance.UpdateAllBundle() " + BelmeZa.ResourcesLoader.Instance.UpdateSize);
            yield return BelmeZa.ResourcesLoader.Instance.UpdateAllBundle();
            Debug.Log("PAL :: END ResourcesLoader.Instance.UpdateAllBundle()");
        }
        BelmeZa.ResourcesLoader.OnAssetBundleError -= HandleOnAssetBundleLoadError;

        // Completion is skipped if the download phase raised an error, because the handler has
        // already called PreloadingError.
        if (!m_HasAssetBundleError)
        {
            PreloadingCompleted();
        }
    }

    private BelmeZa.AssetBundleSettings CreateAssetbunbleConfiguration()
    {
        var settings = ScriptableObject.CreateInstance<BelmeZa.AssetBundleSettings>();
        settings.m_AssetsBundleName = GameClientInfo.AssetBundleFileName;
        settings.m_AssetsBundleRoot = GameClientInfo.AssetBundlePath;
        Debug.Log("PAL :: settings.m_AssetsBundleRoot = " + settings.m_AssetsBundleRoot);
        return settings;
    }

    private void HandleOnAssetBundleLoadError(BelmeZa.ResourcesLoader.AssetBundleError arg1, string arg2, string arg3)
    {
        string message = "ERROR :: HandleOnAssetBundleError :: " + arg1 + " on file : " + arg2 + ", error : " + arg3;
        Debug.LogError(message);
        m_HasAssetBundleError = true;

        // The enum check comes first. Otherwise, a "Disk full" text in the message is also mapped
        // to the out-of-space code.
        if (arg1.Equals(BelmeZa.ResourcesLoader.AssetBundleError.NotEnoughSpace))
        {
            PreloadingError(PreloaderErrorCodes.NOT_ENOUGH_SPACE_ON_DRIVE);
            return;
        }

        if (arg3.Contains("Disk full"))
        {
            PreloadingError(PreloaderErrorCodes.NOT_ENOUGH_SPACE_ON_DRIVE);
        }
        else
        {
            PreloadingError(PreloaderErrorCodes.ASSETBUNDLE_DOWNLOAD_FAILED);
        }
    }

    /// <summary>
    /// Is subscribed only around CheckForUpdates and maps errors to the same codes as the download
    /// handler.
    /// </summary>
    private void HandleOnCheckForUpdatesError(BelmeZa.ResourcesLoader.AssetBundleError arg1, string arg2, string arg3)
    {
        string message = "ERROR :: HandleOnCheckForUpdatesError :: " + arg1 + " on file : " + arg2 + ", error : " + arg3;
        Debug.LogError(message);
        m_HasAssetBundleError = true;

        if (arg1.Equals(BelmeZa.ResourcesLoader.AssetBundleError.NotEnoughSpace))
        {
            PreloadingError(PreloaderErrorCodes.NOT_ENOUGH_SPACE_ON_DRIVE);
            return;
        }

        if (arg3.Contains("Disk full"))
        {
            PreloadingError(PreloaderErrorCodes.NOT_ENOUGH_SPACE_ON_DRIVE);
        }
        else
        {
            PreloadingError(PreloaderErrorCodes.ASSETBUNDLE_DOWNLOAD_FAILED);
        }
    }
}
