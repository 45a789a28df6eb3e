/*
 * Template subclass of four floats, two booleans and two lists; ToString quotes all eight fields,
 * the lists appearing only as type names.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.spawnable {
    [Serializable]
    public class TSpawnableRockConfig : Template	{
        public float maxHoverTimeForFlick;
        public float grabDelay;
        public bool use2dMovement;
        public bool enableZMovement;
        public float selectedDrag;
        public float selectedAngularDrag;
        /// <summary>
        /// Fully qualified type name, since this file has no using for the common namespace.
        /// </summary>
        public List<com.garrarel.dinotrux.common.FloatDino> snapPlaneDepths;
        /// <summary>
        /// Entries are RockCrack pairs kept in the order the data supplies; nothing here sorts
        /// them.
        /// </summary>
        public List<RockCrack> rockCracks;

        public override string ToString() {
            return "[TSpawnableRockConfig maxHoverTimeForFlick=\"" + maxHoverTimeForFlick + "\", grabDelay=\"" + grabDelay + "\", use2dMovement=\"" + use2dMovement + "\", enableZMovement=\"" + enableZMovement + "\", selectedDrag=\"" + selectedDrag + "\", selectedAngularDrag=\"" + selectedAngularDrag + "\", snapPlaneDepths=\"" + snapPlaneDepths + "\", rockCracks=\"" + rockCracks + "\"]";
        }
	
    }
}
