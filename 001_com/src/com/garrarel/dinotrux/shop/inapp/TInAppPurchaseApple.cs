/*
 * TInAppPurchaseBase subclass adding a productIdentifier string; ToString prints only that field.
 */
using System;

namespace com.garrarel.dinotrux.shop.inapp {
    [Serializable]
    public class TInAppPurchaseApple : TInAppPurchaseBase {
        public string productIdentifier;
        public override string ToString() {
            return "[TInAppPurchaseApple productIdentifier=\"" + productIdentifier + "\"]";
        }
    }
}
