/*
 * TMarketingBase subclass adding a character string; ToString prints only that field, not the
 * inherited dates or contents.
 */
using System;

namespace com.garrarel.dinotrux.marketing {

    [Serializable]
    public class TMarketingCharacter : TMarketingBase {
        public string character;

        public override string ToString() {
            return "[TMarketingCharacter character=\"" + character + "\"]";
        }
    }
}
