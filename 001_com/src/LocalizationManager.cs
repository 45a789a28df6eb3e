/*
 * Loads localized text through Localizer. When asset bundles are active, it first opens the
 * language asset bundle and closes it after loading. Callers can yield the returned Coroutine to
 * wait until loading is done.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class LocalizationManager : MonoSingleton<LocalizationManager>
{
    protected override void Init()
    {
    }

    public Coroutine LoadLocalization(bool aIsAssetBundleActive)
    {
        if (aIsAssetBundleActive)
        {
            return StartCoroutine(LoadLocaliationWithAssetBundle());
        }
        return StartCoroutine(LoadLocaliationNormal());
    }

    private IEnumerator LoadLocaliationWithAssetBundle()
    {
        string langueAssetBundleKey = TAssetBundleConfigHelper.GetLangueAssetBundle();
        WWW assetBundle =  ResourcesLoader.Instance.OpenBundle(langueAssetBundleKey);
        // Waits for the bundle download so that Localizer.Load runs with its contents available.
        yield return assetBundle;
        
		Localizer.Load();

        ResourcesLoader.Instance.CloseBundle(langueAssetBundleKey);
    }

    private IEnumerator LoadLocaliationNormal()
    {
        Localizer.Load();

        yield break;
    }
}
