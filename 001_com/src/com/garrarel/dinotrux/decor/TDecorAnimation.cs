/*
 * TDecor subclass adding one flag; its ToString override prints only isRewardAtAnimEnd.
 */
using System;

namespace com.garrarel.dinotrux.decor {

    [Serializable]
    public class TDecorAnimation : TDecor {
        public bool isRewardAtAnimEnd;

        public override string ToString() {
            return "[TDecorAnimation isRewardAtAnimEnd=\"" + isRewardAtAnimEnd + "\"]";
        }
    }
}
