using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Virtual scroll list item container interface.
    /// Inherits from IVirtualScrollListComponent.
    /// </summary>
    public interface IVirtualScrollListItemContainer : IVirtualScrollListComponent
    {
        /// <summary>
        /// Occurs when bound changed.
        /// </summary>
        event Action BoundChanged;

        /// <summary>
        /// Occurs when position changed.
        /// </summary>
        event Action PositionChanged;
        /// <summary>
        /// Notify consumer that they should based request to consumer
        /// </summary>
        event Action StopMovingRequested;

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        float Height { get; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        float Width { get; }

        /// <summary>
        /// 
        /// Gets the game object.
        /// </summary>
        /// <value>The game object.</value>
        GameObject gameObject { get; }

        /// <summary>
        /// Gets the maximum height.
        /// </summary>
        /// <value>The height of the max.</value>
        float MaxHeight { get; }

        /// <summary>
        /// Gets the maximum width.
        /// </summary>
        /// <value>The width of the max.</value>
        float MaxWidth { get; }

        /// <summary>
        /// Gets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        float Bottom { get; }

        /// <summary>
        /// Gets the current bottom.
        /// </summary>
        /// <value>The current bottom.</value>
        float CurrentBottom { get; }

        /// <summary>
        /// Gets the current left.
        /// </summary>
        /// <value>The current left.</value>
        float CurrentLeft { get; }

        /// <summary>
        /// Gets the current right.
        /// </summary>
        /// <value>The current right.</value>
        float CurrentRight { get; }

        /// <summary>
        /// Gets the current top.
        /// </summary>
        /// <value>The current top.</value>
        float CurrentTop { get; }

        /// <summary>
        /// Gets the first item.
        /// </summary>
        /// <value>The first item.</value>
        IVirtualScrollItemInfo FirstItem { get; }

        /// <summary>
        /// Gets the left.
        /// </summary>
        /// <value>The left.</value>
        float Left { get; }

        /// <summary>
        /// Gets the local position.
        /// </summary>
        /// <value>The local position.</value>
        Vector3 LocalPosition { get; }

        /// <summary>
        /// Gets the last item.
        /// </summary>
        /// <value>The last item.</value>
        IVirtualScrollItemInfo LastItem { get; }

        /// <summary>
        /// Gets the maximum bottom.
        /// </summary>
        /// <value>The maximum bottom.</value>
        float MaxBottom { get; }

        /// <summary>
        /// Gets the maximum left.
        /// </summary>
        /// <value>The maximum left.</value>
        float MaxLeft { get; }

        /// <summary>
        /// Gets the maximum right.
        /// </summary>
        /// <value>The maximum right.</value>
        float MaxRight { get; }

        /// <summary>
        /// Gets the maximum top.
        /// </summary>
        /// <value>The maximum top.</value>
        float MaxTop { get; }

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        float Right { get; }

        /// <summary>
        /// Gets the top.
        /// </summary>
        /// <value>The top.</value>
        float Top { get; }

        /// <summary>
        /// 
        /// Initializes with configuration
        /// </summary>
        /// <param name="aConfig">Config.</param>
        void Init(IVirtualScrollListConfig aConfig);

        /// <summary>
        /// Translate the specified container position.
        /// </summary>
        /// <param name="aTranslation">The translation amount.</param>
        void Translate(Vector3 aTranslation);

        /// <summary>
        /// Only facade call!
        /// </summary>
        /// <param name="aTranslation">The translation amount.</param>
        void TranslateWithoutEvent(Vector3 aTranslation);

        /// <summary>
        /// Stops the moving.
        /// </summary>
        void StopMoving();

        /// <summary>
        /// Translate to the specified container position.
        /// </summary>
        /// <param name="aPosition">Position.</param>
        void TranslateTo(Vector3 aPosition);

        /// <summary>
        /// Only facade call!
        /// </summary>
        /// <param name="aPosition">The position we want to be.</param>
        void TranslateToWithoutEvent(Vector3 aPosition);

        /// <summary>
        /// 
        /// Add a child.
        /// 
        /// Tell to scroll item container that item has to be calculated..
        /// </summary>
        /// <param name="aChild">Child.</param>
        void AddChild(IVirtualScrollItemInfo aChild);

        /// <summary>
        /// 
        /// Remove child.
        /// 
        /// Tell to scroll item container that item has to be recalculated.
        /// </summary>
        /// <param name="aChild">Child.</param>
        void RemoveChild(IVirtualScrollItemInfo aChild);

        /// <summary>
        /// 
        /// Invalidate the size of scroll items.
        /// 
        /// Recalculate bounds.
        /// </summary>
        void InvalidateSize();

        /// <summary>
        /// 
        /// Invalidate the extent items.
        /// 
        /// This recalculate minimum and maximum position of the items displayed.
        /// </summary>
        void InvalidateExtentItems();

        /// <summary>
        /// 
        /// Set the bounds that configure the maximum display area.
        /// </summary>
        /// <param name="aMaxTop">Max top.</param>
        /// <param name="aMaxBottom">Max bottom.</param>
        /// <param name="aMaxLeft">Max left.</param>
        /// <param name="aMaxRight">Max right.</param>
        void SetMaxBounds(float aMaxTop, float aMaxBottom, float aMaxLeft, float aMaxRight);
    }
}
