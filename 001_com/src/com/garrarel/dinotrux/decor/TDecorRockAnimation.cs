/*
 * TDecor subclass adding a float delay and a reward flag; ToString prints only these two.
 */
using System;


namespace com.garrarel.dinotrux.decor {

    [Serializable]
    public class TDecorRockAnimation : TDecor {
        public float rockActivatorDelay;
        public bool isRewardAtAnimEnd;

        public override string ToString() {
            return "[TDecorRockAnimation rockActivatorDelay=\"" + rockActivatorDelay + "\", isRewardAtAnimEnd=\"" + isRewardAtAnimEnd + "\"]";
        }
    }
}
