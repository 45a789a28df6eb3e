/*
 * Serializable Template subclass holding three floats and rendering them as [TAiConfig
 * name="value", ...]; floats use the current culture, so 0.5 may print as 0,5.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.config.ai {
    [Serializable]
    public class TAiConfig : Template {
        public float refreshAIDelay;
        public float minDelayAutoBadGuy;
        public float maxDelayAutoBadGuy;

        public override string ToString() {
            return "[TAiConfig refreshAIDelay=\"" + refreshAIDelay + "\", minDelayAutoBadGuy=\"" + minDelayAutoBadGuy + "\", maxDelayAutoBadGuy=\"" + maxDelayAutoBadGuy + "\"]";
        }
    }
}
