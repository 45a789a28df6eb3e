using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Shows the sprite named by SpriteName from the atlas data.
	/// </summary>
	public abstract partial class AbstractImageIgloo<T>
	{
		/// <summary>
		/// Replaces the image's sprite with the named one; a name the atlas lacks leaves the image
		/// empty. The editor reads the atlas data at once, the player uses what Load brought.
		/// </summary>
		public void Refresh()
		{
			if (Application.isEditor && Atlas != null)
				m_AtlasData = Atlas.GetAtlasData(AtlasIglooConfig.CurrentResolution);

			if (Sprite)
				Object.DestroyImmediate(Sprite);

			m_SpriteData = m_AtlasData == null ? null : IglooSprites.Find(m_AtlasData, m_SpriteName);
			if (m_SpriteData == null)
			{
				m_Logger.Warn(string.Format("{0}::Refresh -- No sprite {1} in atlas {2}.", GetType(), m_SpriteName, Atlas == null ? null : Atlas.name));
				Sprite = null;
			}
			else
			{
				Sprite = IglooSprites.Create(m_AtlasData, m_SpriteData);
			}

			SetAllDirty();
		}
	}
}
