using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Waits for coroutines that run side by side: the coroutine it returns ends when all of them have.
	/// </summary>
	public static class MultiRoutine
	{
		public static Coroutine StartCoroutines(MonoBehaviour aOwner, Coroutine[] aRoutines)
		{
			return aOwner.StartCoroutine(WaitAll(aRoutines));
		}

		// Each one already runs; waiting for them in turn ends when the last is done.
		private static IEnumerator WaitAll(Coroutine[] aRoutines)
		{
			foreach (Coroutine routine in aRoutines)
			{
				yield return routine;
			}
		}
	}
}
