/*
 * TUsableByBehaviorTree subclass adding three strings; its ToString prints only those, leaving out
 * anything inherited.
 */
using System;
using com.garrarel.dinotrux.ai;
namespace com.garrarel.dinotrux.emote {

    [Serializable]
    public class TEmote : TUsableByBehaviorTree {
        public string description;
        public string stateName;
        public string spriteName;

        public override string ToString() {
            return "[TEmote description=\"" + description + "\", stateName=\"" + stateName + "\", spriteName=\"" + spriteName + "\"]";
        }
    }
}
