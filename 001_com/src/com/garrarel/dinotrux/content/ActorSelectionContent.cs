/*
 * Serializable record of an actor string and two DateTime values; unset dates stay at
 * DateTime.MinValue, and ToString formats both with the current culture.
 */
using System;

namespace com.garrarel.dinotrux.content {
    [Serializable]
    public class ActorSelectionContent {
        public string actor;
        public DateTime comingSoonDate;
        public DateTime availableDate;
		
        public override string ToString() {
            return "[ActorSelectionContent actor=\"" + actor + "\", comingSoonDate=\"" + comingSoonDate + "\", availableDate=\"" + availableDate + "\"]";
        }
    }
}
