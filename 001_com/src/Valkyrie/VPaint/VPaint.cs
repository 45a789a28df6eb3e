/*
 * Plain structs carrying a progress value and message, one also holding a VPaintLayer result.
 */
using UnityEngine;

namespace Valkyrie.VPaint
{
	public struct VPaintProgress
	{
		public float progress;
		public string message;
	}

	public struct VPaintLayerProgress
	{
		public float progress;
		public string message;
		public VPaintLayer result;
	}
}
