using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Re-parenting of a transform, keeping its world position or its local one.
	/// </summary>
	public static class TransformExtensions
	{
		public static void ChangeParent(this Transform aTransform, Transform aNewParent, bool aWorldPositionStays)
		{
			aTransform.SetParent(aNewParent, aWorldPositionStays);
		}
	}
}
