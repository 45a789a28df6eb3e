/*
 * Template subclass with an order int, start and end dates, a featured flag, an int content type
 * and per-language RealShopContent entries; ToString quotes all six.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.shop.realshop {
    [Serializable]
    public class TRealShop : Template {
        public int displayOrder;
        public DateTime startDate;
        public DateTime endDate;
        public bool isFeatured;
        /// <summary>
        /// Kept as a plain int; this class accepts any value without checking it.
        /// </summary>
        public int contentType;
        public List<RealShopContent> realShopContents;

        public override string ToString() {
            return "[TRealShop displayOrder=\"" + displayOrder + "\", startDate=\"" + startDate + "\", endDate=\"" + endDate + "\", isFeatured=\"" + isFeatured + "\", contentType=\"" + contentType + "\", realShopContents=\"" + realShopContents + "\"]";
        }
		
    }
}
