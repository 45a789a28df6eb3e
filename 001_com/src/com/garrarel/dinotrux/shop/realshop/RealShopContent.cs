/*
 * Serializable per-language record of four strings and a list of RealShopDinotruxFilter; ToString
 * quotes all five.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.dinotrux.shop.realshop {
    [Serializable]
    public class RealShopContent {
        public string language;
        public string displayText;
        public string urlThumbnail;
        public string urlLoadAtClick;
        /// <summary>
        /// Each filter wraps a single int; the list itself prints only as its type name.
        /// </summary>
        public List<RealShopDinotruxFilter> dinotruxFilters;
        public override string ToString() {
            return "[RealShopContent language=\"" + language + "\", displayText=\"" + displayText + "\", urlThumbnail=\"" + urlThumbnail + "\", urlLoadAtClick=\"" + urlLoadAtClick + "\", dinotruxFilters=\"" + dinotruxFilters + "\"]";
        }
    }
}
