/*
 * Sets up horizontal scrolling: the axis, an x-only speed scaler, and an optional scrollbar. It
 * also keeps that scrollbar's content size and handle position matched to the item container.
 * Container bound changes update the content size, and position changes move the handle.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollerControllerHorizontal : AbstractVirtualScrollerController
    {
        protected const int MAX_OUT_OF_BOUNDS_TOLERANCE = 100;
        protected IVirtualScrollbar m_Scrollbar;

        public override bool IsScrolling
        {
            get { return m_Scrollbar != null && m_Scrollbar.IsScrolling; }
        }

        /// <summary>
        /// Positive right means a gap after the content's right edge, and positive left means a gap
        /// before its left edge. XOR is true only when exactly one side shows a gap, so content
        /// narrower than the viewport on both sides counts as in bounds.
        /// </summary>
        public override bool IsOutOfBound
        {
            get
            {
                var right = m_Viewport.Right - m_ItemContainer.CurrentRight;
                var left = m_ItemContainer.CurrentLeft - m_Viewport.Left;

                return right > 0 ^ left > 0;
            }
        }

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Horizontal;
            m_ScrollSpeedScaler = new Vector2(m_Config.ScrollSpeed, 0.0f);

            // The scrollbar is only looked up when the config enables it, so m_Scrollbar can stay
            // null.
            if (!m_Config.UseScrollbar)
                return;

            m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
        }

        protected override void ItemContainerOnBoundChanged()
        {
            // Without a scrollbar the base handler is not called either.
            if (m_Scrollbar == null)
                return;

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxWidth);
            base.ItemContainerOnBoundChanged();
        }

        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar == null && IsScrolling)
                return;

            // Inverse of the horizontal scrollbar's ApplyScroll: value = (viewport left − MaxLeft
            // − container x) / overflow, clamped to 0–1.
            float left = m_Viewport.Left - m_ItemContainer.MaxLeft - m_ItemContainer.LocalPosition.x;
            float range = m_ItemContainer.MaxWidth - m_Viewport.Width;
            float value = Mathf.Clamp01(left / range);

            UpdateScrollbarHandle(value);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            // The handle is not written while the scrollbar reports IsScrolling.
            if (m_Scrollbar != null && !IsScrolling)
            {
                m_Scrollbar.SetHandleValue(aValue);
            }
        }
    }
}
