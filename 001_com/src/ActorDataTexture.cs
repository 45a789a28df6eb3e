/*
 * Serializable holder of per-actor material and texture references (selection images, icon, best
 * friend image, status textures), with no logic of its own.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

[Serializable]
public class ActorDataTexture
{
    public List<DataTextureInfo> m_ListMaterials;
	public RData m_TextureCharacterSelection;
	public RData m_TextureCharacterSelectionPlayArea;
	public RData m_TextureCharacterSelectionBackground;
	public RData m_CharacterIcon;
	public RData m_BestFriendImage;
	public List<DataTextureStatus> m_ListStatus;
}
