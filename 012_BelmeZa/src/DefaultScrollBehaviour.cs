using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The default scroll behaviour: the scroller eases to the position or end asked for, and an
    /// immediate scroll puts the container there at once.
    /// </summary>
    public class DefaultScrollBehaviour : UnityBehaviour, IScrollBehaviour
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_ItemContainer = aConfig.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = aConfig.Scroller<IVirtualScrollerController>();
        }

        /// <summary>
        /// Moves there at once, as the scrollbar handle does.
        /// </summary>
        public virtual void ScrollTo(Vector3 aValue)
        {
            ScrollTo(true, aValue);
        }

        public virtual void ScrollTo(bool aImmediate, Vector3 aValue)
        {
            m_Scroller.ScrollTo(aValue);
            if (aImmediate)
            {
                m_ItemContainer.TranslateTo(aValue);
            }
        }

        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aValue)
        {
            ScrollTo(true, aValue);
        }

        /// <summary>
        /// The scroller takes the end as its anchor; an immediate scroll also moves the container by
        /// the scroller's distance from that end.
        /// </summary>
        public virtual void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue)
        {
            m_Scroller.ScrollTo(aValue);
            if (!aImmediate)
            {
                return;
            }

            var position = m_ItemContainer.LocalPosition;
            position.x += aValue == VirtualScrollListEnum.EScrollTo.Left ? m_Scroller.DistanceFromLeft
                : aValue == VirtualScrollListEnum.EScrollTo.Right ? m_Scroller.DistanceFromRight : 0.0f;
            position.y += aValue == VirtualScrollListEnum.EScrollTo.Top ? m_Scroller.DistanceFromTop
                : aValue == VirtualScrollListEnum.EScrollTo.Bottom ? m_Scroller.DistanceFromBottom : 0.0f;
            m_ItemContainer.TranslateTo(position);
        }
    }
}
