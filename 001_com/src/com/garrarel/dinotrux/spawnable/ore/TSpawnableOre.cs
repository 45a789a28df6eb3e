/*
 * TSpawnableBase subclass with three rigidbody floats plus an auto-collect flag and delay;
 * ToString omits inherited inGameObjectName.
 */
using System;

namespace com.garrarel.dinotrux.spawnable.ore {
    [Serializable]
    public class TSpawnableOre : TSpawnableBase {
        public float rigidbodyMass;
        public float rigidbodyDrag;
        public float rigidbodyAngularDrag;
        /// <summary>
        /// The delay is a separate float that this class keeps even when isAutoCollect is false.
        /// </summary>
        public bool isAutoCollect;
        public float autoCollectDelay;

        public override string ToString() {
            return "[TSpawnableOre rigidbodyMass=\"" + rigidbodyMass + "\", rigidbodyDrag=\"" + rigidbodyDrag + "\", rigidbodyAngularDrag=\"" + rigidbodyAngularDrag + "\", isAutoCollect=\"" + isAutoCollect + "\", autoCollectDelay=\"" + autoCollectDelay + "\"]";
        }
    }
}
