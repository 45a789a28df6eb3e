/*
 * Serializable texture animation entry with a materialIndex, a textureName, and x and y speeds;
 * nothing here bounds the index or the speeds.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TextureAnimInfo 
    {
        public int materialIndex;
        public string textureName;
        public float xSpeed;
        public float ySpeed;

        public override string ToString()
        {
            return "[TextureAnimInfo" + 
            " materialIndex=\"" + materialIndex + "\"" +
            ", textureName=\"" + textureName + "\"" +
            ", xSpeed=\"" + xSpeed + "\"" +
            ", ySpeed=\"" + ySpeed + "\"" +
             "]";
        }
    }
}
