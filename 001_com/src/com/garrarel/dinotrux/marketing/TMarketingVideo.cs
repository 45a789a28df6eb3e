/*
 * TMarketingBase subclass adding one video string; ToString prints only that field.
 */
using System;

namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingVideo : TMarketingBase {
        public string video;

        public override string ToString() {
            return "[TMarketingVideo video=\"" + video + "\"]";
        }
    }
}
