using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Gives the scrollbar's sprite-swap states their sprites from the atlas data.
	/// </summary>
	public abstract partial class AbstractScrollbarIgloo<T>
	{
		/// <summary>
		/// The editor reads the atlas data at once, the player uses what Load brought.
		/// </summary>
		public void Refresh()
		{
			if (Application.isEditor && Atlas != null)
				m_AtlasData = Atlas.GetAtlasData(AtlasIglooConfig.CurrentResolution);

			IglooSprites.ApplySpriteSwap(this, m_AtlasData);
		}
	}
}
