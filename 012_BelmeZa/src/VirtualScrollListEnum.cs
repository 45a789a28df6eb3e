namespace BelmeZa
{
    /// <summary>
    /// 
    /// VirtualScrollList.cs -- VirtualScrollListEnum
    /// 
    /// Placeholder for different enums
    /// </summary>
    public class VirtualScrollListEnum
    {
        /// <summary>
        /// Fill direction.
        /// </summary>
        public enum EFillDirection
        {
            /// <summary>
            /// Vertical grid from top to bottom.
            /// </summary>
            TopToBottom,
            /// <summary>
            /// Vertical grid from bottom to top.
            /// </summary>
            BottomToTop,
            /// <summary>
            /// Horizontal grid from left to right.
            /// </summary>
            LeftToRight,
            /// <summary>
            /// Horizontal grid from right to left.
            /// </summary>
            RightToLeft
        }

        /// <summary>
        /// Scroll list item state.
        /// </summary>
        public enum EScrollItemInfoState
        {
            /// <summary>
            /// Items are hidden
            /// </summary>
            Hidden,
            /// <summary>
            /// Items are Displayed
            /// </summary>
            Displayed,
            /// <summary>
            /// Items are Loading
            /// </summary>
            Loading
        }

        /// <summary>
        /// Scroll to type.
        /// </summary>
        public enum EScrollTo
        {
            /// <summary>
            /// We go to top
            /// </summary>
            Top,
            /// <summary>
            /// We go to bottom
            /// </summary>
            Bottom,
            /// <summary>
            /// We go to left
            /// </summary>
            Left,
            /// <summary>
            /// We go to right
            /// </summary>
            Right,
            /// <summary>
            /// We go to other position
            /// </summary>
            Custom
        }

        /// <summary>
        /// Scroll direction.
        /// </summary>
        public enum EScrollDirection
        {
            /// <summary>
            /// vertically.
            /// </summary>
            Vertical,
            /// <summary>
            /// Horizontally.
            /// </summary>
            Horizontal
        }
    }
}
