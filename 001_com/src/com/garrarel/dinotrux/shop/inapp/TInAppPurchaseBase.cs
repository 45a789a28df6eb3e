/*
 * Template subclass shared by TInAppPurchaseApple and TInAppPurchaseGoogle, holding order and sale
 * ints, two DateTime values, per-language contents and two unlock id lists; ToString quotes all
 * seven fields.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.shop.inapp {
    [Serializable]
    public class TInAppPurchaseBase : Template {
        public int displayOrder;
        public DateTime availableDate;
        /// <summary>
        /// Stored independently of availableDate; nothing here checks their order.
        /// </summary>
        public DateTime newStatusEndDate;
        public int saleValue;
        public List<InAppPurchaseContent> inAppPurchaseContents;
        /// <summary>
        /// Both unlock lists print only as type names in ToString, never as their ids.
        /// </summary>
        public List<string> commonItemUnlockeds;
        public List<string> specialActorUnlockeds;
        public override string ToString() {
            return "[TInAppPurchaseBase displayOrder=\"" + displayOrder + "\", availableDate=\"" + availableDate + "\", newStatusEndDate=\"" + newStatusEndDate + "\", saleValue=\"" + saleValue + "\", inAppPurchaseContents=\"" + inAppPurchaseContents + "\", commonItemUnlockeds=\"" + commonItemUnlockeds + "\", specialActorUnlockeds=\"" + specialActorUnlockeds + "\"]";
        }
    }
}
