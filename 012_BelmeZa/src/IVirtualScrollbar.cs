using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Vertical scroll bar interface
    /// </summary>
    public interface IVirtualScrollbar : IVirtualScrollListComponent
    {
        /// <summary>
        /// Is the scroller dragging the handle
        /// </summary>
        bool IsScrolling { get; }
        /// <summary>
        /// Set the size of the content
        /// </summary>
        void SetContentSize(float aSize);
        /// <summary>
        /// Set the position of the handle
        /// </summary>
        void SetHandleValue(float aValue);
    }
}
