using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Links a uGUI Scrollbar on the same object to the list: the handle shows the list's position
    /// and size, and dragging the handle scrolls the list.
    /// </summary>
    public abstract class AbstractVirtualScrollbar : UnityBehaviour, IVirtualScrollbar, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        protected IVirtualScrollListConfig m_Config;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected Scrollbar m_ScrollBar;

        /// <summary>
        /// Length of the content along the scrollbar.
        /// </summary>
        protected float m_ContentSize;

        /// <summary>
        /// True while the handle is dragged.
        /// </summary>
        public bool IsScrolling { get; protected set; }

        protected float Width
        {
            get { return m_Viewport.Width; }
        }

        protected float Height
        {
            get { return m_Viewport.Height; }
        }

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_ScrollBar = GetComponent<Scrollbar>();
        }

        public virtual void SetContentSize(float aSize)
        {
            m_ContentSize = aSize;
            UpdateHandleSize();
            UpdateVisibility();
        }

        public virtual void SetHandleValue(float aValue)
        {
            m_ScrollBar.value = aValue;
        }

        public virtual void OnBeginDrag(PointerEventData aEventData)
        {
            IsScrolling = true;
        }

        /// <summary>
        /// The Scrollbar, placed before this component, has moved its value by then.
        /// </summary>
        public virtual void OnDrag(PointerEventData aEventData)
        {
            ApplyScroll(m_ScrollBar.value);
        }

        public virtual void OnEndDrag(PointerEventData aEventData)
        {
            IsScrolling = false;
        }

        protected abstract void UpdateHandleSize();

        protected abstract void UpdateVisibility();

        /// <summary>
        /// Scrolls the list to the handle value (0 to 1).
        /// </summary>
        protected abstract void ApplyScroll(float aValue);
    }
}
