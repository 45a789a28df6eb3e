/*
 * Serializable set of three strings keyed by language; ToString quotes each, showing null as empty
 * quotes.
 */
using System;

namespace com.garrarel.dinotrux.shop.inapp {
    [Serializable]
    public class InAppPurchaseContent {
        public string language;
        public string displayText;
        public string urlThumbnail;
        public override string ToString() {
            return "[InAppPurchaseContent language=\"" + language + "\", displayText=\"" + displayText + "\", urlThumbnail=\"" + urlThumbnail + "\"]";
        }
    }
}
