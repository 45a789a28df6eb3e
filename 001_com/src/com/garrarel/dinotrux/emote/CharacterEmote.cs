/*
 * Serializable link between a character id string, a list of EmoteInfo and a Vector3 offset;
 * ToString shows the list's type name and uses Vector3's own formatting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.garrarel.dinotrux.emote {
    [Serializable]
    public class CharacterEmote {
        public string characterId;
        public List<EmoteInfo> emotes;
        public Vector3 emoteOffset;
        public override string ToString() {
            return "[CharacterEmote characterId=\"" + characterId + "\", emotes=\"" + emotes + "\", emoteOffset=\"" + emoteOffset + "\"]";
        }
    }
}
