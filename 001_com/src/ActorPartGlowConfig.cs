/*
 * Asset holding a list of body-part-to-shader-id mappings for glow selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorPartGlowConfig : ScriptableObject
{
    public List<IdMap> m_IdMap;
}
