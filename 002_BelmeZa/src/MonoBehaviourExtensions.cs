using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Coroutine start of the framework, on any behaviour: <c>this.StartCoroutineAdvanced(routine)</c>.
	/// </summary>
	public static class MonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAdvanced(this MonoBehaviour aBehaviour, IEnumerator aRoutine)
		{
			return aBehaviour.StartCoroutine(aRoutine);
		}
	}
}
