/*
 * Serializable pair of VersionInfo lists, one per platform name; ToString yields their type names,
 * not version numbers.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.dinotrux.config.version {
    [Serializable]
    public class AppVersion	{	
        public List<VersionInfo> iosVersions;
        public List<VersionInfo> androidVersions;
	
        public override string ToString() {
            return "[AppVersion iosVersions=\"" + iosVersions + "\", androidVersions=\"" + androidVersions + "\"]";
        }
    }
}
