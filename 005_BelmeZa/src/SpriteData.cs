using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Data holder for a sprite that is found in a larger atlas (see UISpriteData.cs in NGUI for equivalent).
	/// Contains a sprite sheet's sprite data information (like pivot, border, etc).
	/// </summary>
	[Serializable]
	public class SpriteData
	{
		/// <summary>
		/// The name of sprite.
		/// </summary>
		public string m_Name = string.Empty;
		
		/// <summary>
		/// GUID is used to match prefabs to sprites. Intended to be used for run-time sprite swapping using codes.
		/// </summary>
		public string m_GUIDSprite = string.Empty;

		/// <summary>
		/// The position x in the texture page's UV coordinates.
		/// </summary>
		public int m_UVPosX;

		/// <summary>
		/// The position y in the texture page's UV coordinates.
		/// </summary>
		public int m_UVPosY;

		/// <summary>
		/// The width of the sprite in the texture page's UV coordinates.
		/// </summary>
		public int m_UVWidth;

		/// <summary>
		/// The height of the sprite in the texture page's UV coordinates.
		/// </summary>
		public int m_UVHeight;

		/// <summary>
		/// Pivot X.
		/// </summary>
		public int m_PivotX;

		/// <summary>
		/// Pivot Y.
		/// </summary>
		public int m_PivotY;

		/// <summary>
		/// Sprite Bottom Border.
		/// </summary>
		public int m_BorderBottom;

		/// <summary>
		/// Sprite Left Border.
		/// </summary>
		public int m_BorderLeft;

		/// <summary>
		/// Sprite Right Border.
		/// </summary>
		public int m_BorderRight;

		/// <summary>
		/// Sprite Top Border.
		/// </summary>
		public int m_BorderTop;

		/// <summary>
		/// Sprite Bottom Padding.
		/// </summary>
		public int m_PaddingBottom;

		/// <summary>
		/// Sprite Left Padding.
		/// </summary>
		public int m_PaddingLeft;

		/// <summary>
		/// Sprite Right Padding.
		/// </summary>
		public int m_PaddingRight;

		/// <summary>
		/// Sprite Top Padding.
		/// </summary>
		public int m_PaddingTop;
		
		/// <summary>
		/// Boolean indicator if this sprite has Border.
		/// </summary>
		public bool HasBorder
		{
			// The OR is nonzero when any side is nonzero, assuming borders are never negative.
			get { return (m_BorderLeft | m_BorderRight | m_BorderTop | m_BorderBottom) != 0; }
		}

		/// <summary>
		/// Boolean indicator if this sprite has padding.
		/// </summary>
		public bool HasPadding
		{
			// The same test as HasBorder, applied to padding.
			get { return (m_PaddingLeft | m_PaddingRight | m_PaddingTop | m_PaddingBottom) != 0; }
		}
		
		/// <summary>
		/// The total width of this sprite including the padding.
		/// </summary>
		/// <value>Total width of the sprite in the texture page.</value>
		public int TotalWidth
		{
			// For example, padding 2 and 3 around a width of 10 gives 15.
			get { return m_PaddingLeft + m_UVWidth + m_PaddingRight; }
		}

		/// <summary>
		/// The total height of this sprite including the padding.
		/// </summary>
		/// <value>Total height of the sprite in the texture page.</value>
		public int TotalHeight
		{
			get { return m_PaddingTop + m_UVHeight + m_PaddingBottom; }
		}
		
		/// <summary>
		/// Gets or sets the rect in the texture page's UV coordinates.
		/// </summary>
		/// <value>The UV rect.</value>
		public Rect UVRect
		{
			get { return new Rect(m_UVPosX, m_UVPosY, m_UVWidth, m_UVHeight); }
			// Float values are truncated toward zero, so 10.9 is stored as 10.
			set { SetRect((int)value.x, (int)value.y, (int)value.width, (int)value.height); }
		}

		/// <summary>
		/// Gets the border rect.
		/// </summary>
		/// <value>The border rect.</value>
		public Vector4 Border
		{
			// The components are ordered left, bottom, right, top, the same as
			// UnityEngine.Sprite.border.
			get { return new Vector4(m_BorderLeft, m_BorderBottom, m_BorderRight, m_BorderTop); }
		}
		
		/// <summary>
		/// Sets the size rect.
		/// </summary>
		/// <param name="aPosX">The x position in the sheet.</param>
		/// <param name="aPosY">The y position in the sheet.</param>
		/// <param name="aWidth">The width.</param>
		/// <param name="aHeight">The height.</param>
		public void SetRect(int aPosX, int aPosY, int aWidth, int aHeight)
		{
			m_UVPosX = aPosX;
			m_UVPosY = aPosY;
			m_UVWidth = aWidth;
			m_UVHeight = aHeight;
		}

		/// <summary>
		/// Sets the padding for the sprite.
		/// </summary>
		/// <param name="aLeft">The left padding size.</param>
		/// <param name="aBottom">The bottom padding size.</param>
		/// <param name="aRight">The right padding size.</param>
		/// <param name="aTop">The top padding size.</param>
		public void SetPadding(int aLeft, int aBottom, int aRight, int aTop)
		{
			m_PaddingLeft = aLeft;
			m_PaddingBottom = aBottom;
			m_PaddingRight = aRight;
			m_PaddingTop = aTop;
		}

		/// <summary>
		/// Sets the border for the sprite.
		/// </summary>
		/// <param name="aLeft">The left border size.</param>
		/// <param name="aBottom">The bottom border size.</param>
		/// <param name="aRight">The right border size.</param>
		/// <param name="aTop">The top border size.</param>
		public void SetBorder(int aLeft, int aBottom, int aRight, int aTop)
		{
			m_BorderLeft = aLeft;
			m_BorderBottom = aBottom;
			m_BorderRight = aRight;
			m_BorderTop = aTop;
		}

		/// <summary>
		/// m_Rotation is not copied, so IsEqual can still be false after this call.
		/// </summary>
		public void CopyFrom(SpriteData aSpriteData)
		{
			m_Name = aSpriteData.m_Name;
			m_GUIDSprite = aSpriteData.m_GUIDSprite;
			m_PivotX = aSpriteData.m_PivotX;
			m_PivotY = aSpriteData.m_PivotY;
			m_UVPosX = aSpriteData.m_UVPosX;
			m_UVPosY = aSpriteData.m_UVPosY;
			m_UVWidth = aSpriteData.m_UVWidth;
			m_UVHeight = aSpriteData.m_UVHeight;
			m_BorderLeft = aSpriteData.m_BorderLeft;
			m_BorderRight = aSpriteData.m_BorderRight;
			m_BorderTop = aSpriteData.m_BorderTop;
			m_BorderBottom = aSpriteData.m_BorderBottom;
			m_PaddingLeft = aSpriteData.m_PaddingLeft;
			m_PaddingRight = aSpriteData.m_PaddingRight;
			m_PaddingTop = aSpriteData.m_PaddingTop;
			m_PaddingBottom = aSpriteData.m_PaddingBottom;
		}

		public void CopyBorderFrom(SpriteData aSpriteData)
		{
			m_BorderLeft = aSpriteData.m_BorderLeft;
			m_BorderRight = aSpriteData.m_BorderRight;
			m_BorderTop = aSpriteData.m_BorderTop;
			m_BorderBottom = aSpriteData.m_BorderBottom;
		}

		/// <summary>
		/// Scales each border and rounds it to the nearest int; for example, 7 at a ratio of 0.5
		/// gives 4 because 3.5 rounds to even.
		/// </summary>
		public void CopyBorderFrom(SpriteData aSpriteData, float aRatio)
		{
			m_BorderLeft = Mathf.RoundToInt(aSpriteData.m_BorderLeft * aRatio);
			m_BorderRight = Mathf.RoundToInt(aSpriteData.m_BorderRight * aRatio);
			m_BorderTop = Mathf.RoundToInt(aSpriteData.m_BorderTop * aRatio);
			m_BorderBottom = Mathf.RoundToInt(aSpriteData.m_BorderBottom * aRatio);
		}
		
		/// <summary>
		/// Throws when the argument is null; it compares every field, including m_Rotation.
		/// </summary>
		public bool IsEqual(SpriteData aSpriteData)
		{
			return m_Name == aSpriteData.m_Name &&
				m_GUIDSprite == aSpriteData.m_GUIDSprite &&
				m_UVPosX == aSpriteData.m_UVPosX &&
				m_UVPosY == aSpriteData.m_UVPosY &&
				m_UVWidth == aSpriteData.m_UVWidth && 
				m_UVHeight == aSpriteData.m_UVHeight &&
				m_PivotX == aSpriteData.m_PivotX && 
				m_PivotY == aSpriteData.m_PivotY &&
				m_BorderBottom == aSpriteData.m_BorderBottom && 
				m_BorderLeft == aSpriteData.m_BorderLeft &&
				m_BorderRight == aSpriteData.m_BorderRight && 
				m_BorderTop == aSpriteData.m_BorderTop &&
				m_PaddingBottom == aSpriteData.m_PaddingBottom && 
				m_PaddingLeft == aSpriteData.m_PaddingLeft &&
				m_PaddingRight == aSpriteData.m_PaddingRight && 
				m_PaddingTop == aSpriteData.m_PaddingTop &&
				m_Rotation == aSpriteData.m_Rotation;
		}

		public Vector3 m_Rotation = Vector3.zero;
	}
}
