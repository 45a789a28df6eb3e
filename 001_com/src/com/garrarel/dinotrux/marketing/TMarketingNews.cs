/*
 * TMarketingBase subclass adding one news string; ToString prints only that field.
 */
using System;

namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingNews : TMarketingBase {
        public string news;

        public override string ToString() {
            return "[TMarketingNews news=\"" + news + "\"]";
        }
    }
}
