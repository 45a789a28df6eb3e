/*
 * TDecor subclass adding a float delay, a destroy flag and a float damage; ToString prints these
 * three but none of TDecor's fields.
 */
using System;


namespace com.garrarel.dinotrux.decor {

    [Serializable]
    public class TDecorContainer : TDecor {
        public float timeRockBeforeReward;
        public bool forceDestroyRock;
        public float damageRockToApply;

        public override string ToString() {
            return "[TDecorContainer timeRockBeforeReward=\"" + timeRockBeforeReward + "\", forceDestroyRock=\"" + forceDestroyRock + "\", damageRockToApply=\"" + damageRockToApply + "\"]";
        }
    }
}
