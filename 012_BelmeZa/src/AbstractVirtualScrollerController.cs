using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Moves the item container to a position or to an end of the content with a short ease, keeps
    /// track of the end it is pinned to, and brings the content back to its nearest end when a drag
    /// is released out of bounds.
    /// </summary>
    public abstract class AbstractVirtualScrollerController : UnityBehaviour, IVirtualScrollerController
    {
        /// <summary>
        /// Share of the remaining distance covered per second at a scroll speed of 1.
        /// </summary>
        protected const float SCROLL_RATE = 10.0f;

        /// <summary>
        /// Distance under which the ease lands on its target.
        /// </summary>
        protected const float ARRIVAL_DISTANCE = 0.5f;

        protected IVirtualScrollListConfig m_Config;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected VirtualScrollListEnum.EScrollDirection m_ScrollDirection;
        protected Vector2 m_ScrollSpeedScaler;
        protected VirtualScrollListEnum.EScrollTo m_CurrentScrollAnchor;
        protected Vector3 m_Target;
        protected bool m_IsEasing;

        public abstract bool IsScrolling { get; }

        public abstract bool IsOutOfBound { get; }

        public VirtualScrollListEnum.EScrollTo CurrentScrollAnchor
        {
            get { return m_CurrentScrollAnchor; }
        }

        public Vector2 ScrollSpeedScaler
        {
            get { return m_ScrollSpeedScaler; }
        }

        /// <summary>
        /// How far the container must move up for the content top to meet the viewport top;
        /// positive when there is a gap above the content.
        /// </summary>
        public float DistanceFromTop
        {
            get { return m_Viewport.Top - (m_ItemContainer.MaxTop + m_ItemContainer.LocalPosition.y); }
        }

        /// <summary>
        /// How far the container must move up for the content bottom to meet the viewport bottom;
        /// negative when there is a gap below the content.
        /// </summary>
        public float DistanceFromBottom
        {
            get { return m_Viewport.Bottom - (m_ItemContainer.MaxBottom + m_ItemContainer.LocalPosition.y); }
        }

        /// <summary>
        /// How far the container must move right for the content left to meet the viewport left;
        /// negative when there is a gap left of the content.
        /// </summary>
        public float DistanceFromLeft
        {
            get { return m_Viewport.Left - (m_ItemContainer.MaxLeft + m_ItemContainer.LocalPosition.x); }
        }

        /// <summary>
        /// How far the container must move right for the content right to meet the viewport right;
        /// positive when there is a gap right of the content.
        /// </summary>
        public float DistanceFromRight
        {
            get { return m_Viewport.Right - (m_ItemContainer.MaxRight + m_ItemContainer.LocalPosition.x); }
        }

        /// <summary>
        /// The end the content fills from (the two enums list the four edges in the same order).
        /// </summary>
        protected VirtualScrollListEnum.EScrollTo FillStart
        {
            get { return (VirtualScrollListEnum.EScrollTo) (int) m_Config.FillDirection; }
        }

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();

            m_ItemContainer.BoundChanged += ItemContainerOnBoundChanged;
            m_ItemContainer.PositionChanged += ItemContainerOnPositionChanged;
            m_ItemContainer.StopMovingRequested += ItemContainerOnStopMovingRequested;
            m_Config.GetBehaviour<IDragBehaviour>().Released += DragOnReleased;

            // A new list rests at the end it fills from.
            m_CurrentScrollAnchor = FillStart;
        }

        /// <summary>
        /// Eases to an end of the content and stays pinned to it until another scroll; Custom stays
        /// where it is.
        /// </summary>
        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aPosition)
        {
            m_CurrentScrollAnchor = aPosition;
            m_Target = m_ItemContainer.LocalPosition;
            m_IsEasing = true;
        }

        /// <summary>
        /// Eases to a container position.
        /// </summary>
        public virtual void ScrollTo(Vector3 aPosition)
        {
            m_CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Custom;
            m_Target = aPosition;
            m_IsEasing = true;
        }

        /// <summary>
        /// The container position at which the content meets the viewport at the given end;
        /// Custom gives the position last asked for.
        /// </summary>
        protected virtual Vector3 AnchorPosition(VirtualScrollListEnum.EScrollTo aAnchor)
        {
            var position = m_ItemContainer.LocalPosition;
            switch (aAnchor)
            {
                case VirtualScrollListEnum.EScrollTo.Top: position.y += DistanceFromTop; break;
                case VirtualScrollListEnum.EScrollTo.Bottom: position.y += DistanceFromBottom; break;
                case VirtualScrollListEnum.EScrollTo.Left: position.x += DistanceFromLeft; break;
                case VirtualScrollListEnum.EScrollTo.Right: position.x += DistanceFromRight; break;
                default: position = m_Target; break;
            }
            return position;
        }

        /// <summary>
        /// Each frame covers a share of the remaining distance on the scrolling axis, set by the
        /// scroll speed, until it lands.
        /// </summary>
        protected virtual void Update()
        {
            if (!m_IsEasing)
                return;

            var position = m_ItemContainer.LocalPosition;
            var target = AnchorPosition(m_CurrentScrollAnchor);
            var step = SCROLL_RATE * Time.deltaTime;
            position.x = Mathf.Lerp(position.x, target.x, m_ScrollSpeedScaler.x * step);
            position.y = Mathf.Lerp(position.y, target.y, m_ScrollSpeedScaler.y * step);

            var left = new Vector2((target.x - position.x) * m_ScrollSpeedScaler.x, (target.y - position.y) * m_ScrollSpeedScaler.y);
            if (left.magnitude < ARRIVAL_DISTANCE)
            {
                position = target;
                m_IsEasing = false;
            }

            m_ItemContainer.TranslateTo(position);
        }

        /// <summary>
        /// A new content size moves the range the position is measured against.
        /// </summary>
        protected virtual void ItemContainerOnBoundChanged()
        {
            ItemContainerOnPositionChanged();
        }

        protected abstract void ItemContainerOnPositionChanged();

        protected virtual void ItemContainerOnStopMovingRequested()
        {
            m_IsEasing = false;
        }

        /// <summary>
        /// Content released out of bounds goes back to its nearest end; content released in bounds
        /// stays where it is.
        /// </summary>
        protected virtual void DragOnReleased()
        {
            if (!IsOutOfBound)
            {
                m_CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Custom;
                return;
            }

            ScrollTo(NearestEnd());
        }

        /// <summary>
        /// Content shorter than the viewport rests at the end it fills from; longer content at the
        /// end where the gap shows.
        /// </summary>
        protected virtual VirtualScrollListEnum.EScrollTo NearestEnd()
        {
            if (m_ScrollDirection == VirtualScrollListEnum.EScrollDirection.Vertical)
            {
                if (m_ItemContainer.MaxHeight <= m_Viewport.Height)
                    return FillStart;
                return DistanceFromTop > 0.0f ? VirtualScrollListEnum.EScrollTo.Top : VirtualScrollListEnum.EScrollTo.Bottom;
            }

            if (m_ItemContainer.MaxWidth <= m_Viewport.Width)
                return FillStart;
            return DistanceFromLeft < 0.0f ? VirtualScrollListEnum.EScrollTo.Left : VirtualScrollListEnum.EScrollTo.Right;
        }
    }
}
