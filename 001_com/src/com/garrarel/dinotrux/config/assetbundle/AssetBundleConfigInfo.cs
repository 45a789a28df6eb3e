/*
 * Serializable pair of a string and an int with an explicit parameterless constructor; ToString
 * quotes both, and a null regexValue prints as empty quotes.
 */
using System;
using UnityEngine;

namespace com.garrarel.dinotrux.config.assetbundle {
    [Serializable]
    public class AssetBundleConfigInfo {
        public string regexValue;
        public int downloadType;
	
        public AssetBundleConfigInfo () {
        }

        public override string ToString() {
            return "[AssetBundleConfigInfo regexValue=\"" + regexValue + "\", downloadType=\"" + downloadType + "\"]";
        }
    }
}
