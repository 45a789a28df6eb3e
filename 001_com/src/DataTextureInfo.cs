using System;
using BelmeZa;

/// <summary>
/// A material to load for a mesh and the material slot index it is added at.
/// </summary>
[Serializable]
public class DataTextureInfo
{
	public RData m_Material;
	public int m_IndexToAdd;
}
