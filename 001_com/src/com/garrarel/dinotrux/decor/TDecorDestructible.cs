/*
 * TDecor subclass adding a flag, a float speed threshold and an int quantity; ToString prints only
 * these three, not the inherited reward or position.
 */
using System;

namespace com.garrarel.dinotrux.decor {

    [Serializable]
    public class TDecorDestructible : TDecor {
        public bool isRewardAtAnimEnd;
        public float rockSpeedToTrigger;
        public int quantityToTrigger;

        public override string ToString() {
            return "[TDecorDestructible isRewardAtAnimEnd=\"" + isRewardAtAnimEnd + "\", rockSpeedToTrigger=\"" + rockSpeedToTrigger + "\", quantityToTrigger=\"" + quantityToTrigger + "\"]";
        }
    }
}
