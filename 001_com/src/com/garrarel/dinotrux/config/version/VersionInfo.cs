/*
 * Serializable record of three version ints, a released flag and a compatibility int; ToString
 * quotes each, e.g. major="1", released="False".
 */
using System;

namespace com.garrarel.dinotrux.config.version {
    [Serializable]
    public class VersionInfo {
        public int major;
        public int minor;
        public int revision;
        public bool released;
        /// <summary>
        /// An int kept beside the three version parts; this class does not compare it with them.
        /// </summary>
        public int lastTemplateCompatibleVersion;
	
        public override string ToString() {
            return "[VersionInfo major=\"" + major + "\", minor=\"" + minor + "\", revision=\"" + revision + "\", released=\"" + released + "\", lastTemplateCompatibleVersion=\"" + lastTemplateCompatibleVersion + "\"]";
        }
    }
}
