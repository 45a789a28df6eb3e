using System;
using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Represent the area displaying the content in the scroll list
    /// </summary>
    public interface IScrollListViewport : IVirtualScrollListComponent
    {
        /// <summary>
        /// Is the viewport initialize
        /// </summary>
        bool IsReady { get; }
        /// <summary>
        /// Local top position of the viewport
        /// </summary>
        float Top { get; }
        /// <summary>
        /// Local bottom position of the viewport
        /// </summary>
        float Bottom { get; }
        /// <summary>
        /// Local left position of the viewport
        /// </summary>
        float Left { get; }
        /// <summary>
        /// Local right position of the viewport
        /// </summary>
        float Right { get; }
        /// <summary>
        /// Local height of the viewport
        /// </summary>
        float Height { get; }
        /// <summary>
        /// Local width of the viewport
        /// </summary>
        float Width { get; }
        /// <summary>
        /// Transform position
        /// </summary>
        Vector2 Center { get; }
        /// <summary>
        /// Trigered when the viewport is ready
        /// </summary>
        event Action Ready;
    }
}
