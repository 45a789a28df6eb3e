namespace BelmeZa
{
    /// <summary>
    /// Scrolling by index and by position depends on the layout axis, so each layout writes it.
    /// </summary>
    public abstract partial class AbstractVirtualScrollList<T>
    {
        /// <summary>
        /// Scrolls until the item at the index is at the middle of the viewport.
        /// </summary>
        public abstract void ScrollTo(int aIndex);

        /// <summary>
        /// Scrolls to a distance from the start of the content.
        /// </summary>
        public abstract void ScrollTo(float aPosition);

        /// <summary>
        /// Scrolls to a share (0 to 1) of the content's length.
        /// </summary>
        public abstract void ScrollToPercent(float aPercent);
    }
}
