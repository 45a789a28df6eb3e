using UnityEngine;
using BelmeZa;
using System;
namespace BelmeZa
{
    /// <summary>
    /// This information is linked to a index position in a virtual version of a list and not to an itemRenderer at the position
    /// </summary>
    public interface IVirtualScrollItemInfo
    {
        /// <summary>
        /// The data object value that the itemRenderer is going to represent
        /// </summary>
        object Data { get; }
        /// <summary>
        /// the itemRendere, to which this information is linked
        /// </summary>
        IVirtualScrollItem Target { get; }
        /// <summary>
        /// Raised when the dimension changes
        /// </summary>
        event Action<int> SizeChanged;
        /// <summary>
        /// Raised when the item is switched
        /// </summary>
        event Action<IVirtualScrollItemInfo> OnTargetSet;
        /// <summary>
        /// virtual position of the item in a virtual list
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// To describe what the item info state is
        /// </summary>
        VirtualScrollListEnum.EScrollItemInfoState State { get; set; }
        /// <summary>
        /// Bound in the virtual list scroll container structure
        /// </summary>
        Rect Bounds { get; }
        /// <summary>
        /// Item container in which it lives
        /// </summary>
        IVirtualScrollEntry Entry { get; }
        /// <summary>
        /// Size of the element
        /// </summary>
        Vector2 Size { get; }
        /// <summary>
        /// Position in the virtual list
        /// </summary>
        Vector2 Position { get; }
        /// <summary>
        /// Width of the element
        /// </summary>
        float Width { get; }
        /// <summary>
        ///  Half width of the element
        /// </summary>
        float HalfWidth { get; }
        /// <summary>
        /// Height of the element
        /// </summary>
        float Height { get; }
        /// <summary>
        /// Half height of the element
        /// </summary>
        float HalfHeight { get; }
        /// <summary>
        /// Left position of the element
        /// </summary>
        float Left { get; }
        /// <summary>
        /// Right position of the element
        /// </summary>
        float Right { get; }
        /// <summary>
        /// Top position of the element
        /// </summary>
        float Top { get; }
        /// <summary>
        /// Bottom position of the element
        /// </summary>
        float Bottom { get; }
        /// <summary>
        /// Init a virtual position, size and data entry to an item Info
        /// </summary>
        void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex);
        /// <summary>
        /// Overload without a size, for when the size is not supplied at init.
        /// </summary>
        void Init(IVirtualScrollEntry aEntry, int aIndex);
        /// <summary>
        /// Set the X position of the info related to the anchor system and not to the item
        /// </summary>
        void SetX(float aX);
        /// <summary>
        /// Set the Y position of tie info related to the anchor system and not to the item
        /// </summary>
        void SetY(float aY);
        /// <summary>
        /// Set the position of tie info related to the anchor system and not to the item
        /// </summary>
        void SetPosition(float aX, float aY);
        /// <summary>
        /// Update the size of the infos
        /// </summary>
        void UpdateSize(Vector2 aSize);
        /// <summary>
        /// Set the item renderer in the anchor system
        /// </summary>
        void SetTarget(IVirtualScrollItem aTarget);
    }
}
