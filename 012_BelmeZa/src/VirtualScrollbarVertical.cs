/*
 * Keeps a vertical scrollbar in step with the content height by scaling the handle and hiding the
 * bar when nothing overflows. It also turns a 0–1 scrollbar value into a container y.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarVertical : AbstractVirtualScrollbar
    {
        protected override void UpdateHandleSize()
        {
            if (m_Config.AutoScaleHandle && m_ContentSize > 0)
            {
                // Example: Height 300 and content 1200 give 0.25, raised to MinHandleSize if
                // smaller and capped at 1.
                m_ScrollBar.size = Mathf.Max(m_Config.MinHandleSize, Mathf.Min(1.0f, Height / m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (m_Config.AutoHideScrollbar)
            {
                // Shown only when content exists and Height does not exceed it.
                gameObject.SetActive(m_ContentSize > 0 && Height <= m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            Vector2 endPosition = new Vector2(
                0.0f,
                (m_ItemContainer.MaxHeight - m_Viewport.Height) * aValue + (m_Viewport.Top - m_ItemContainer.MaxTop)
            );
            m_ScrollBehaviour.ScrollTo(endPosition);
        }
    }
}
