/*
 * Serializable wrapper around one int; ToString gives e.g. [RealShopDinotruxFilter filter="2"].
 */
using System;

namespace com.garrarel.dinotrux.shop.realshop {

    [Serializable]
    public class RealShopDinotruxFilter {
        public int filter;
        public override string ToString() {
            return "[RealShopDinotruxFilter filter=\"" + filter + "\"]";
        }
    }
}
