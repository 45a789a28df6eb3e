/*
 * Touch-and-hold variant with a list of TextureAnimInfo entries, each giving a material index, a
 * texture name and x and y speeds, plus one soundFX name.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character.interaction{
    [System.Serializable]
    public class TInteractionTouchHoldTextureAnimInfo : TInteractionBaseInfo
    {
        public List<TextureAnimInfo> textureAnimInfos;
        public string soundFX;

        public override string ToString()
        {
            return "[TInteractionTouchHoldTextureAnimInfo" + 
            " textureAnimInfos=\"" + textureAnimInfos + "\"" +
            ", soundFX=\"" + soundFX + "\"" +
             "]";
        }
    }
}
