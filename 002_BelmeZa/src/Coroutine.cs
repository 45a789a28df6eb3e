using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A coroutine that gives a result: its routine yields the result (a value of type T) among its other yields.
	/// Callers yield on <see cref="coroutine"/>; once it is done, <see cref="Value"/> holds the last T the routine
	/// yielded (default when it yielded none). Only the routine's own yields are looked at, not those of the routines
	/// it nests.
	/// </summary>
	public class Coroutine<T>
	{
		public Coroutine coroutine { get; private set; }

		public T Value { get; private set; }

		public Coroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			coroutine = aOwner.StartCoroutine(Run(aRoutine));
		}

		private IEnumerator Run(IEnumerator aRoutine)
		{
			while (aRoutine.MoveNext())
			{
				if (aRoutine.Current is T)
				{
					Value = (T)aRoutine.Current;
				}
				yield return aRoutine.Current;
			}
		}
	}
}
