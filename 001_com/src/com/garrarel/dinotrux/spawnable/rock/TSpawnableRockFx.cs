/*
 * TSpawnableFx subclass adding nothing; ToString returns the fixed text [TSpawnableRockFx ].
 */
using System;
using com.garrarel.dinotrux.spawnable.fx;


namespace com.garrarel.dinotrux.spawnable.rock {

    [Serializable]
    public class TSpawnableRockFx : TSpawnableFx {
	
        public override string ToString() {
            return "[TSpawnableRockFx ]";
        }
    }
}
