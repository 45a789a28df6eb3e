/*
 * Template subclass adding one name string; TSpawnableFx, TSpawnableOre and TSpawnableRock extend
 * it.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.spawnable {
    [Serializable]
    public class TSpawnableBase : Template 	{
        public string inGameObjectName;
	
        public override string ToString() {
            return "[TSpawnableBase inGameObjectName=\"" + inGameObjectName + "\"]";
        }
    }
}
