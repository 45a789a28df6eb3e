/*
 * Serializable pair of state and sprite names with an explicit empty constructor; ToString quotes
 * both, printing null as empty.
 */
using System;
using UnityEngine;

namespace com.garrarel.dinotrux.emote {
    [Serializable]
    public class EmoteInfo {
        public string stateName;
        public string spriteName;
        public EmoteInfo () {
        }
        public override string ToString() {
            return "[EmoteInfo stateName=\"" + stateName + "\", spriteName=\"" + spriteName + "\"]";
        }
    }
}
