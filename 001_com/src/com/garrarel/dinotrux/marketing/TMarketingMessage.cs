/*
 * TMarketingBase subclass with no fields; ToString returns the fixed text [TMarketingMessage ].
 */
using System;


namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingMessage : TMarketingBase {
	
        public override string ToString() {
            return "[TMarketingMessage ]";
        }
    }
}
