/*
 * Serializable pair of an int and a string with an explicit empty constructor; ToString quotes
 * each, turning a null iconPath into empty quotes.
 */
using System;
using UnityEngine;

namespace com.garrarel.dinotrux.config.bodypart {
    [Serializable]
    public class BodyPartConfigInfo {
        public int bodyPartType;
        public string iconPath;
        public BodyPartConfigInfo () {
        }
        public override string ToString() {
            return "[BodyPartConfigInfo bodyPartType=\"" + bodyPartType + "\", iconPath=\"" + iconPath + "\"]";
        }
    }
}
