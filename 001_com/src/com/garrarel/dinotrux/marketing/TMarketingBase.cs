/*
 * Template subclass with order and show-time ints, per-language MarketingContent entries and start
 * and end DateTime values; TMarketingCharacter, InAppPurchase, Message, News and Video derive from
 * it.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingBase : Template {
        public int displayOrder;
        public int timeShowInSeconds;
        public List<MarketingContent> marketingContents;

        /// <summary>
        /// Nothing here checks that startDate precedes endDate; both print in the current culture.
        /// </summary>
        public DateTime startDate;
        public DateTime endDate;
	
        public override string ToString() {
            return "[TMarketingBase displayOrder=\"" + displayOrder + "\", timeShowInSeconds=\"" + timeShowInSeconds + "\", marketingContents=\"" + marketingContents + "\", startDate=\"" + startDate + "\", endDate=\"" + endDate + "\"]";
        }
    }
}
