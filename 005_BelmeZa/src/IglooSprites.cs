using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
	/// <summary>
	/// Cuts the sprites that the Igloo components show out of an atlas's texture page.
	/// </summary>
	public static class IglooSprites
	{
		/// <summary>
		/// The sprite data of the given name in the atlas, or null when it has none.
		/// </summary>
		public static SpriteData Find(AtlasData aAtlasData, string aSpriteName)
		{
			return aAtlasData.m_Sprites.Find(aData => aData.m_Name == aSpriteName);
		}

		/// <summary>
		/// A sprite over the sprite's rect of the texture page, with its borders for slicing.
		/// </summary>
		public static Sprite Create(AtlasData aAtlasData, SpriteData aSpriteData)
		{
			var sprite = Sprite.Create(aAtlasData.m_Texture, aSpriteData.UVRect, new Vector2(0.5f, 0.5f),
				aAtlasData.m_PixelUnits, 0, SpriteMeshType.FullRect, aSpriteData.Border);
			sprite.name = aSpriteData.m_Name;
			return sprite;
		}

		/// <summary>
		/// Gives a control that swaps sprites its highlighted, pressed and disabled sprites from the
		/// atlas; a name the atlas lacks leaves that state without a sprite.
		/// </summary>
		public static void ApplySpriteSwap(ISpriteSwapOverride aControl, AtlasData aAtlasData)
		{
			if (aAtlasData == null || aControl.transition != Selectable.Transition.SpriteSwap)
				return;

			var state = aControl.spriteState;
			state.highlightedSprite = Create(aAtlasData, aControl.HighlightSpriteName);
			state.pressedSprite = Create(aAtlasData, aControl.PressedSpriteName);
			state.disabledSprite = Create(aAtlasData, aControl.DisabledSpriteName);
			aControl.spriteState = state;
		}

		private static Sprite Create(AtlasData aAtlasData, string aSpriteName)
		{
			var data = Find(aAtlasData, aSpriteName);
			return data == null ? null : Create(aAtlasData, data);
		}
	}
}
