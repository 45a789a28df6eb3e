/*
 * TDecor subclass adding two speed floats, a floor float, a hole position, rotation and scale as
 * Vector3Dino, and two drag floats; ToString prints those eight but not TDecor's fields.
 */
using System;
using com.garrarel.dinotrux.common;


namespace com.garrarel.dinotrux.decor {	
    [Serializable]
    public class TDecorLiquidPool : TDecor {
        public float characterSpeedMultiplier;
        public float characterSpeedStep;
        public float poolRockFloor;	
        /// <summary>
        /// The three hole fields are separate Vector3Dino values, each concatenated through that
        /// type's own ToString.
        /// </summary>
        public Vector3Dino holePosition;
        public Vector3Dino holeRotation;
        public Vector3Dino holeScale;
        public float drownDrag;
        public float drownDragAngular;
	
        public override string ToString() {
            return "[TDecorLiquidPool characterSpeedMultiplier=\"" + characterSpeedMultiplier + "\", characterSpeedStep=\"" + characterSpeedStep + "\", poolRockFloor=\"" + poolRockFloor + "\", holePosition=\"" + holePosition + "\", holeRotation=\"" + holeRotation + "\", holeScale=\"" + holeScale + "\", drownDrag=\"" + drownDrag + "\", drownDragAngular=\"" + drownDragAngular + "\"]";
        }
    }
}
