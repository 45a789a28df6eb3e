/*
 * Sets up vertical scrolling: the axis, a y-only speed scaler, and the configured scrollbar. It
 * also keeps that scrollbar matched to the item container, updating the content size when bounds
 * change and the handle when the container moves.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerVertical : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;

        public override bool IsScrolling
        {
            get { return m_Scrollbar != null && m_Scrollbar.IsScrolling; }
        }

        public override bool IsOutOfBound
        {
            get
            {
                // Positive bottom means a gap below the content and positive top a gap above it;
                // XOR is true only when exactly one side shows a gap.
                var bottom = m_ItemContainer.CurrentBottom - m_Viewport.Bottom;
                var top = m_Viewport.Top - m_ItemContainer.CurrentTop;

                return bottom > 0 ^ top > 0;
            }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Vertical;
            m_ScrollSpeedScaler = new Vector2(0.0f, m_Config.ScrollSpeed);

            // Unlike the horizontal controller, the scrollbar is looked up without checking
            // UseScrollbar.
            m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
        }

        protected override void ItemContainerOnBoundChanged()
        {
            if (m_Scrollbar == null)
                return;

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxHeight);
            base.ItemContainerOnBoundChanged();
        }

        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar == null || IsScrolling)
                return;

            // Inverse of the vertical scrollbar's ApplyScroll. Example: viewport top minus MaxTop
            // is 0, overflow 600 and container y 150 give 0.25.
            float top = m_ItemContainer.LocalPosition.y - (m_Viewport.Top - m_ItemContainer.MaxTop);
            float range = m_ItemContainer.MaxHeight - m_Viewport.Height;
            float value = Mathf.Clamp01(top / range);

            UpdateScrollbarHandle(value);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            if (m_Scrollbar != null && !IsScrolling)
            {
                m_Scrollbar.SetHandleValue(aValue);
            }
        }
    }
}
