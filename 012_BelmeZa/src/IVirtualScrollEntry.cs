using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Represent the contract of a data entry in the list
    /// </summary>
    public interface IVirtualScrollEntry
    {
        /// <summary>
        /// The same RData type the list takes in PreloadRData, which preloads the renderers
        /// registered for it.
        /// </summary>
        RData RData { get; }
        /// <summary>
        /// The object this entry holds; ScrollToObject scrolls to the entry holding a given object.
        /// </summary>
        object Data { get; }
    }
}
