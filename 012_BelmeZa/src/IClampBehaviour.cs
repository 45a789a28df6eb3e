using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Clamp behaviour interface.
    /// Inherits from IVirtualScrollListComponent.
    /// </summary>
    public interface IClampBehaviour : IVirtualScrollListComponent
    {
        /// <summary>
        /// Clamp the specified value.
        /// </summary>
        /// <param name="aValue">Value.</param>
        Vector3 Clamp(Vector3 aValue);

        /// <summary>
        /// Clamps the if required.
        /// </summary>
        /// <param name="aValue">Value.</param>
        bool ClampIfRequired(ref Vector3 aValue);
    }
}
