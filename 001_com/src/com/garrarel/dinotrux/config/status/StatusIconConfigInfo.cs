/*
 * Serializable record of an int level, an icon path, a ColorDino and two sprite names, with an
 * explicit empty constructor; ToString quotes all five.
 */
using System;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.config.status {
    [Serializable]
    public class StatusIconConfigInfo {
        public int satisfactionLevel;
        public string iconPath;
        /// <summary>
        /// Concatenation embeds whatever ColorDino's own ToString returns.
        /// </summary>
        public ColorDino color;
        public string lineBarSpriteName;
        public string multiplierSpriteName;

        public StatusIconConfigInfo () {
        }

        public override string ToString() {
            return "[StatusIconConfigInfo satisfactionLevel=\"" + satisfactionLevel + "\", iconPath=\"" + iconPath + "\", color=\"" + color + "\", lineBarSpriteName=\"" + lineBarSpriteName + "\", multiplierSpriteName=\"" + multiplierSpriteName + "\"]";
        }
    }
}
