/*
 * Serializable set of three strings keyed by language; ToString quotes each, with any null shown
 * as empty quotes.
 */
using System;
namespace com.garrarel.dinotrux.marketing {
    [Serializable]
    public class MarketingContent {
        public string language;
        public string displayText;
        public string displayBannerURL;
        public override string ToString() {
            return "[MarketingContent language=\"" + language + "\", displayText=\"" + displayText + "\", displayBannerURL=\"" + displayBannerURL + "\"]";
        }
    }
}
