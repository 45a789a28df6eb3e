/*
 * TSpawnableBase subclass adding a subfolder string and two availability flags; ToString prints
 * these three but omits inherited inGameObjectName.
 */
using System;

namespace com.garrarel.dinotrux.spawnable.fx {

    [Serializable]
    public class TSpawnableFx : TSpawnableBase {
        public string subFolder;
        public bool availableInPlayArea;
        public bool availableInGarageInterior;
        public override string ToString() {
            return "[TSpawnableFx subFolder=\"" + subFolder + "\", availableInPlayArea=\"" + availableInPlayArea + "\", availableInGarageInterior=\"" + availableInGarageInterior + "\"]";
        }
    }
}
