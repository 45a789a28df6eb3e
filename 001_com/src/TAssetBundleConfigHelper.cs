/*
 * Builds asset bundle name patterns from the first TAssetBundleConfig in the template cache. Each
 * pattern is a format string whose {0} is filled according to its download type. Type 1 gets the
 * current retina definition, "HD" or "SD"; type 2 gets the current localizer language; any other
 * type is returned unchanged. GetLangueAssetBundle always applies the language substitution to the
 * config's language bundle pattern. Without a config, callers get an empty list or an empty
 * string.
 */
using System.Collections.Generic;
using com
	.garrarel
		.dinotrux
			.config
				.assetbundle;

public static class TAssetBundleConfigHelper {

    private const string HD_RETINA_VALUE = "HD";
    private const string SD_RETINA_VALUE = "SD";

    private const int ASSET_BUNDLE_RETINA = 1;
    private const int ASSET_BUNDLE_LANGUAGE = 2;

    public static List<string> GetAllAssetBundleRegex()
    {

        List<string> toReturn = new List<string>();

        List<TAssetBundleConfig> listConfigs = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.GetByType<TAssetBundleConfig>();

        if (listConfigs.Count > 0)
        {

            TAssetBundleConfig config = listConfigs[0];

            foreach (AssetBundleConfigInfo assetBundleInfo in config.assetBundleConfigInfos)
            {
                toReturn.Add(GenerateRegex(assetBundleInfo));
            }
        }

        return toReturn;
    }

    private static string CurrentRetinaValue
    {
        get
        {
            // Any definition other than "HD" maps to "SD".
            if (NGUIRetinaManager.Instance.CurrentDefUsed == HD_RETINA_VALUE)
            {
                return HD_RETINA_VALUE;
            }

            return SD_RETINA_VALUE;
        }
    }

    private static string CurrentLanguageValue
    {
        get { return Localizer.CurrentLanguage; }
    }

    private static string GenerateRegex(AssetBundleConfigInfo aInfo)
    {
        return GenerateRegex(aInfo.regexValue, aInfo.downloadType);
    }

    /// <summary>
    /// Example: "ui_{0}" with type 1 on an HD device gives "ui_HD"; with type 0 it stays "ui_{0}".
    /// </summary>
    private static string GenerateRegex(string aRegexBase, int aAssetBundleDownloadType)
    {
        switch (aAssetBundleDownloadType)
        {
            case ASSET_BUNDLE_RETINA:
                return string.Format(aRegexBase, CurrentRetinaValue);
            case ASSET_BUNDLE_LANGUAGE:
                return string.Format(aRegexBase, CurrentLanguageValue);
        }

        return aRegexBase;
    }

    public static string GetLangueAssetBundle()
    {
        List<TAssetBundleConfig> listConfigs = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.
            TemplateCache.GetByType<TAssetBundleConfig>();

        if (listConfigs.Count > 0)
        {
            return GenerateRegex(listConfigs[0].langueAssetBundleInfo, ASSET_BUNDLE_LANGUAGE);
        }

        return string.Empty;
    }

}
