/*
 * Serializable record of three strings keyed by a language string; ToString quotes each, and any
 * null field prints as empty quotes.
 */
using System;

namespace com.garrarel.dinotrux.config.global {
    [Serializable]
    public class PrivacyAndTermOfUseLocalization {
        public string language;
        public string privacyUrl;
        public string termOfUseUrl;

        public override string ToString() {
            return "[PrivacyAndTermOfUseLocalization language=\"" + language + "\", privacyUrl=\"" + privacyUrl + "\", termOfUseUrl=\"" + termOfUseUrl + "\"]";
        }
    }
}
