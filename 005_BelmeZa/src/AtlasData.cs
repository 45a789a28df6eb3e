using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Stores the atlas data (eg. texture page and the associated sprites from the sprite sheet).
	/// </summary>
	public class AtlasData : ScriptableObject
	{
		/// <summary>
		/// The texture page that the sprite rectangles below point into.
		/// </summary>
		public Texture2D m_Texture;

		public int m_PixelUnits = 100;
		
		public string m_AtlasConfig = string.Empty;

		public string m_PackerType = string.Empty;
		
		/// <summary>
		/// Each entry describes one sprite's rectangle, borders, padding and pivot within the
		/// texture page.
		/// </summary>
		public List<SpriteData> m_Sprites = new List<SpriteData>();
	}
}
