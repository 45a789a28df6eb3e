using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Re-parenting for the pools: the pool objects are hung under their group.
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// With aWorldPositionStays the transform keeps its place in the world, otherwise its local
		/// position, rotation and scale.
		/// </summary>
		public static void ChangeParent(this Transform aTransform, Transform aNewParent, bool aWorldPositionStays)
		{
			aTransform.SetParent(aNewParent, aWorldPositionStays);
		}
	}
}
