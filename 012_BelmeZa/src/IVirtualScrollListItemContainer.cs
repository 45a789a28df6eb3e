using System;
using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Behaviour that is responsible to hold the size, position of all items, this container should not directly manipulate the item renderer but communicate the coordinate
    /// to the itemRendererrcontainer
    /// </summary>
    public interface IVirtualScrollListItemContainer : IVirtualScrollListComponent
    {
        /// <summary>
        /// Minimum top position: greater value are going to be caped with this value
        /// </summary>
        float Top { get; }
        /// <summary>
        /// Minimum bottom position: smaller value are going to be caped with this value
        /// </summary>
        float Bottom { get; }
        /// <summary>
        /// Minimum right position: smaller value are going to be caped with this value
        /// </summary>
        float Right { get; }
        /// <summary>
        /// Minimum left position: smaller value are going to be caped with this value
        /// </summary>
        float Left { get; }
        /// <summary>
        /// Current top position
        /// </summary>
        float CurrentTop { get; }
        /// <summary>
        /// Current bottom position
        /// </summary>
        float CurrentBottom { get; }
        /// <summary>
        /// Current right position
        /// </summary>
        float CurrentRight { get; }
        /// <summary>
        /// Current left position
        /// </summary>
        float CurrentLeft { get; }
        /// <summary>
        /// Max top position: greater value are going to be caped with this value
        /// </summary>
        float MaxTop { get; }
        /// <summary>
        /// Max botton position: smaller value are going to be caped with this value
        /// </summary>
        float MaxBottom { get; }
        /// <summary>
        /// Max right position: grater value are going to be caped with this value
        /// </summary>
        float MaxRight { get; }
        /// <summary>
        /// Max left position: smaller value are going to be caped with this value
        /// </summary>
        float MaxLeft { get; }
        /// <summary>
        /// Item container bounding box height
        /// </summary>
        float Height { get; }
        /// <summary>
        /// Item container bounding box width
        /// </summary>
        float Width { get; }
        /// <summary>
        /// Max bounding box height before being clamped
        /// </summary>
        float MaxHeight { get; }
        /// <summary>
        /// Max bounding box width before being clamped
        /// </summary>
        float MaxWidth { get; }
        /// <summary>
        ///  Item at the top of the first index
        /// </summary>
        IVirtualScrollItemInfo FirstItem { get; }
        /// <summary>
        /// Item at the bottom
        /// </summary>
        IVirtualScrollItemInfo LastItem { get; }
        /// <summary>
        ///  true local position of the transform
        /// </summary>
        Vector3 LocalPosition { get; }
        /// <summary>
        /// Raised when the bound change
        /// </summary>
        event Action BoundChanged;
        /// <summary>
        /// Raised when the position change
        /// </summary>
        event Action PositionChanged;
        /// <summary>
        /// Request the process to stop
        /// </summary>
        event Action StopMovingRequested;
        /// <summary>
        /// Request the container to stop the move and be in the same state as the start
        /// </summary>
        void StopMoving();
        /// <summary>
        /// translate with event
        /// </summary>
        void TranslateTo(Vector3 aPosition);
        /// <summary>
        /// translate with event
        /// </summary>
        void Translate(Vector3 aTranslation);
        /// <summary>
        /// translate without event
        /// </summary>
        void TranslateToWithoutEvent(Vector3 aPosition);
        /// <summary>
        /// translate without event
        /// </summary>
        void TranslateWithoutEvent(Vector3 aTranslation);
        /// <summary>
        /// Add a child
        /// </summary>
        void AddChild(IVirtualScrollItemInfo aChild);
        /// <summary>
        /// remove a child
        /// </summary>
        void RemoveChild(IVirtualScrollItemInfo aChild);
        /// <summary>
        /// Invalid the container size
        /// </summary>
        void InvalidateSize();
        /// <summary>
        /// Invalid the extend of the child
        /// </summary>
        void InvalidateExtentItems();
        /// <summary>
        /// Set the maximum possible bound
        /// </summary>
        void SetMaxBounds(float aMaxTop, float aMaxBottom, float aMaxLeft, float aMaxRight);
        /// <summary>
        /// Lower-case name matches Component.gameObject, so a MonoBehaviour satisfies this member
        /// with no extra code.
        /// </summary>
        GameObject gameObject { get; }
    }
}
