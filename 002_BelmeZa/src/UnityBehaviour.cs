using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The framework's MonoBehaviour base: subclasses extend its teardown through base.OnDestroy().
    /// </summary>
    public class UnityBehaviour : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
        }
    }
}
