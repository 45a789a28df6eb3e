using UnityEngine;
namespace BelmeZa
{
    /// <sumary>
    /// the script list behaviour should expose this interface if it want its scroll behaviours to
    /// be managed
    /// </sumary>
    public interface IScrollBehaviour : IVirtualScrollListComponent
    {
        /// <summary>
        /// scroll to an arbitrary position
        /// </summary>
        void ScrollTo(Vector3 aValue);
        /// <summary>
        /// scroll to an arbitrary position with little tween
        /// </summary>
        void ScrollTo(bool aImmediate, Vector3 aValue);
        /// <summary>
        /// scroll to an arbitrary position
        /// </summary>
        void ScrollTo(VirtualScrollListEnum.EScrollTo aValue);
        /// <summary>
        /// scroll to an arbitrary position with little tween
        /// </summary>
        void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue);
    }
}
