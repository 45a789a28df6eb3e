/*
 * Contract for an item renderer: it reports its size and whether it can be dragged, takes
 * positions and parents, and is pooled and unpooled.
 */
using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Abstract representation of an itemRenderer
    /// </summary>
    public interface IVirtualScrollItem
    {
        Vector2 Size { get; }
        bool IsDraggable { get; }
        IVirtualScrollItemInfo Info { get; }
        void UpdatePosition(Vector2 aPosition);
        void Pool();
        /// <summary>
        /// Unpooling takes the item info describing the slot to represent.
        /// </summary>
        void UnPool(IVirtualScrollItemInfo aInfo);
        void SetParent(Transform aParent);
        Transform transform { get; }
    }
}
