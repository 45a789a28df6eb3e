/*
 * Enums of layer blend modes and adjustment actions, each numbered from zero in declaration order.
 */
using UnityEngine;

namespace Valkyrie.VPaint
{
	public enum VPaintBlendMode
	{
		Opaque,
		Additive,
		Multiply,
		Overlay
	}

	public enum VPaintActionType
	{
		HueShift,
		Saturation,
		Brightness,
		OpacityAdjustment,
		Contrast,
		TintColor
	}
}
