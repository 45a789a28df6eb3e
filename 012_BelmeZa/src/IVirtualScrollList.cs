using System;
using UnityEngine;
using System.Collections.Generic;
namespace BelmeZa
{
    /// <summary>
    /// Virtual scroll list abstraction
    /// </summary>
    public interface IVirtualScrollList
    {
        /// <summary>
        /// Ready is raised when this becomes true.
        /// </summary>
        bool IsReady { get; }
        /// <summary>
        /// Virtual size in pixel of the visible items
        /// </summary>
        Vector2 VirtualSize { get; }
        /// <summary>
        /// total count of items
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Item index for the top most item record
        /// </summary>
        int BeginIndex { get; }
        /// <summary>
        /// Item index of the middle most item record
        /// </summary>
        int MidIndex { get; }
        /// <summary>
        /// Item index of the bottom most  item record
        /// </summary>
        int EndIndex { get; }
        /// <summary>
        /// Raised when the list is ready
        /// </summary>
        event Action<IVirtualScrollList> Ready;
        /// <summary>
        /// Raised when an item is pooled
        /// </summary>
        event Action<IVirtualScrollItemInfo> ItemUnpooled;
        /// <summary>
        /// Raised when an item is unpooled
        /// </summary>
        event Action<IVirtualScrollItemInfo> ItemPooled;
        /// <summary>
        /// Raised after that an item has been instanciated
        /// </summary>
        event Action<GameObject> RendererInstanciated;
        /// <summary>
        /// raised when the center index is changed
        /// </summary>
        event Action<int, int> OnCenterIndexChanged;
        /// <summary>
        /// preload the rData renderer registered in the list
        /// </summary>
        Coroutine PreloadRData(List<RData> aAvailableRData);
        /// <summary>
        /// get an item info at an index, null if not found or index not active
        /// </summary>
        IVirtualScrollItemInfo GetItemAt(int aIndex);
        /// <summary>
        /// Add an entry to the list
        /// </summary>
        void AddItem(IVirtualScrollEntry aModel);
        /// <summary>
        /// Add an entry to the list at an index
        /// </summary>
        void AddItemAt(IVirtualScrollEntry aModel, int aIndex);
        /// <summary>
        /// remove an entry from the list
        /// </summary>
        void RemoveItem(IVirtualScrollEntry aModel);
        /// <summary>
        /// remove an entry from the list at an index
        /// </summary>
        void RemoveItemAt(int aIndex);
        /// <summary>
        /// Set the virtual scroll list scroll position to the position of an item at a specific index
        /// </summary>
        void ScrollTo(int aIndex);
        /// <summary>
        /// Set the virtual scroll list scroll position to the position of a data entry
        /// </summary>
        void ScrollTo(IVirtualScrollEntry aModel);
        /// <summary>
        /// Set the virtual scroll list scroll position to a specific position
        /// </summary>
        void ScrollTo(float aPosition);
        /// <summary>
        ///  Set the virtual scroll list scroll position to a percent position value
        /// </summary>
        void ScrollToPercent(float aPercent);
        /// <summary>
        ///  Set the virtual scroll list scroll position to the position of the entry that hold the object
        /// </summary>
        void ScrollToObject(object aObject);
        /// <summary>
        /// Get the itemInfo cloest to the top, bottom, left or right of a position
        /// </summary>
        IVirtualScrollItemInfo ItemCloserToPosition(Vector2 aPosition);
        /// <summary>
        /// Get a behaviour that inherit form IVirtualScrollListComponent in the ListController
        /// </summary>
        T GetBehaviour<T>() where T : class, IVirtualScrollListComponent;
    }
}
