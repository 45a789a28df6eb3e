/*
 * Keeps a horizontal scrollbar in step with the content width by scaling the handle and hiding the
 * bar when nothing overflows. It also turns a 0–1 scrollbar value into a container x.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public class VirtualScrollbarHorizontal : AbstractVirtualScrollbar
    {
        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle && m_ContentSize > 0)
            {
                // Example: Width 200 and content 800 give 0.25, raised to MinHandleSize if smaller
                // and capped at 1.
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, Mathf.Min(1.0f, Width / m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
            {
                // Shown only when content exists and Width does not exceed it.
                gameObject.SetActive(m_ContentSize > 0 && Width <= m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            // Value 0 lines the container's left bound up with the viewport's left edge; value 1
            // moves it left by the overflow, MaxWidth − viewport width.
            Vector2 endPosition = new Vector2(
                m_Viewport.Left - m_ItemContainer.MaxLeft - (m_ItemContainer.MaxWidth - m_Viewport.Width) * aValue,
                0.0f
            );

            m_ScrollBehaviour.ScrollTo(endPosition);
        }
    }
}
