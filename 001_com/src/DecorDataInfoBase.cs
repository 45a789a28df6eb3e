/*
 * Asset listing the material resources a decor loads and the renderer slot each one replaces.
 */
using BelmeZa;
using System.Collections.Generic;
using UnityEngine;

public class DecorDataInfoBase : ScriptableObject
{
    public List<DataTextureInfo> m_ListMaterials;
    public RData m_TextureSelection;
}
