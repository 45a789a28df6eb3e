using System.Collections;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Coroutine helpers for any MonoBehaviour.
    /// </summary>
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Starts the routine on the behaviour; the returned Coroutine can be yielded on to wait
        /// for it, as the preloaders and the virtual scroll list do.
        /// </summary>
        public static Coroutine StartCoroutineAdvanced(this MonoBehaviour aBehaviour, IEnumerator aRoutine)
        {
            return aBehaviour.StartCoroutine(aRoutine);
        }
    }
}
