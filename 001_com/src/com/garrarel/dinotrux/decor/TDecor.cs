/*
 * TCommonItem subclass adding an int reward and a Vector3Dino position; its ToString shows only
 * these two fields.
 */
using System;
using com.garrarel.dinotrux.common;
using UnityEngine;

namespace com.garrarel.dinotrux.decor {
    [Serializable]
    public class TDecor : TCommonItem {
        public int rockXpReward;
        public Vector3Dino position;
	
        public override string ToString() {
            return "[TDecor rockXpReward=\"" + rockXpReward + "\", position=\"" + position + "\"]";
        }
    }
}
