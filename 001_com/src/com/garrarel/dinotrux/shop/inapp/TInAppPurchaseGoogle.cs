/*
 * TInAppPurchaseBase subclass adding a productSku string; ToString prints only that field.
 */
using System;

namespace com.garrarel.dinotrux.shop.inapp {
    [Serializable]
    public class TInAppPurchaseGoogle : TInAppPurchaseBase {
        public string productSku;
        public override string ToString() {
            return "[TInAppPurchaseGoogle productSku=\"" + productSku + "\"]";
        }
        
    }
}
