using System;

namespace BelmeZa
{
    /// <summary>
    /// IDragBehaviour is a facade for manipulating the drag logic,
    /// we have introduced this interface to ease the implementation of custom logic
    /// and make easier to provide the MonoBehaviour.
    /// </summary>
    public interface IDragBehaviour : IVirtualScrollListComponent
    {
        /// <summary>
        /// This event is thrown when the user is releasing the drag
        /// and the scroll view is not moving. This way we could clamp
        /// back to the MinTop or MaxTop positions.
        /// </summary>
        event Action Released;

        /// <summary>
        /// Gets a value indicating whether this instance is moving.
        /// </summary>
        /// <value><c>true</c> if this instance is moving; otherwise, <c>false</c>.</value>
        bool IsMoving { get; }

        /// <summary>
        /// Let us know if this instance is enabled.
        /// </summary>
        bool Enabled { get; set; }
    }
}
