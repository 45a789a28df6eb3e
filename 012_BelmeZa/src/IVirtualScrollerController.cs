using UnityEngine;
namespace BelmeZa
{
    /// <summary>
    /// Contract to implement if you want to control how the scroll will go to a predifined direction
    /// </summary>
    public interface IVirtualScrollerController : IVirtualScrollListComponent
    {
        /// <summary>
        /// Where the scroller is going
        /// </summary>
        VirtualScrollListEnum.EScrollTo CurrentScrollAnchor { get; }
        /// <summary>
        /// Scroll to an arbitratry direction
        /// </summary>
        void ScrollTo(VirtualScrollListEnum.EScrollTo aPosition);
        /// <summary>
        /// Scroll to an arbitratry position
        /// </summary>
        void ScrollTo(Vector3 aPosition);
        /// <summary>
        /// Is the behaviour still active
        /// </summary>
        bool IsScrolling { get; }
        /// <summary>
        /// Vector for how fast the scroll should scroll
        /// </summary>
        Vector2 ScrollSpeedScaler { get; }
        /// <summary>
        /// is the scroller out of bound
        /// </summary>
        bool IsOutOfBound { get; }
        /// <summary>
        /// Tell us how far the scroller is away for the top limit
        /// </summary>
        float DistanceFromTop { get; }
        /// <summary>
        /// Tell us how far the scroller is away for the bottom limit
        /// </summary>
        float DistanceFromBottom { get; }
        /// <summary>
        /// Tell us how far the scroller is away for the left limit
        /// </summary>
        float DistanceFromLeft { get; }
        /// <summary>
        /// Tell us how far the scroller is away for the right limit
        /// </summary>
        float DistanceFromRight { get; }
    }
}
