/*
 * Serializable RGBA color with integer channels, turned into a Unity Color by
 * TemplateUtils.ToColor, which divides each channel by 255.
 */
using UnityEngine;

namespace com.garrarel.dinotrux.common{
    [System.Serializable]
    public class ColorDino 
    {
        public int r;
        public int g;
        public int b;
        public int a;

        public override string ToString()
        {
            return "[ColorDino" + 
            " r=\"" + r + "\"" +
            ", g=\"" + g + "\"" +
            ", b=\"" + b + "\"" +
            ", a=\"" + a + "\"" +
             "]";
        }
    }
}
