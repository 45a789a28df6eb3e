using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// IMouseWheelController is intended to wrap the logic to scroll with the mouse wheel
    /// </summary>
    public interface IMouseWheelController : IVirtualScrollListComponent
    {
        /// <summary>
        /// Occurs when scroll.
        /// </summary>
        event Action<Vector2> Scroll;

        /// <summary>
        /// Occurs when post scroll.
        /// </summary>
        event Action PostScroll;

        /// <summary>
        /// Gets a value indicating whether this instance is scrolling.
        /// </summary>
        /// <value><c>true</c> if this instance is scrolling; otherwise, <c>false</c>.</value>
        bool IsScrolling { get; }
    }
}
