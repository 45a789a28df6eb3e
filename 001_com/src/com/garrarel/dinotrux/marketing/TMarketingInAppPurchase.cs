/*
 * TMarketingBase subclass adding two strings, one per platform name; ToString prints only those
 * two, not inherited fields.
 */
using System;


namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingInAppPurchase : TMarketingBase {
        public string inAppPurchaseApple;
        public string inAppPurchaseGoogle;
		
        public override string ToString() {
            return "[TMarketingInAppPurchase inAppPurchaseApple=\"" + inAppPurchaseApple + "\", inAppPurchaseGoogle=\"" + inAppPurchaseGoogle + "\"]";
        }
    }
}
