/*
 * Template subclass pairing one string with a list of AssetBundleConfigInfo entries.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.assetbundle {
    [Serializable]
    public class TAssetBundleConfig : Template 	{
        public string langueAssetBundleInfo;
        public List<AssetBundleConfigInfo> assetBundleConfigInfos;
	
        /// <summary>
        /// The list concatenates as its generic type name, not its entries, so no regexValue items
        /// appear here.
        /// </summary>
        public override string ToString() {
            return "[TAssetBundleConfig langueAssetBundleInfo=\"" + langueAssetBundleInfo + "\", assetBundleConfigInfos=\"" + assetBundleConfigInfos + "\"]";
        }
    }
}
