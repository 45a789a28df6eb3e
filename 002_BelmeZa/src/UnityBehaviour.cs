using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Framework base of the behaviours: OnDestroy is virtual, so subclasses extend it and call the base.
	/// </summary>
	public class UnityBehaviour : MonoBehaviour
	{
		protected virtual void OnDestroy()
		{
		}
	}
}
