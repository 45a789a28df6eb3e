using System;
using UnityEngine;
using UnityEngine.EventSystems;
namespace BelmeZa
{
    /// <summary>
    /// Mouse wheel controller base class.
    /// </summary>
    public abstract class AbstractMouseWheelController : UnityBehaviour, IMouseWheelController
    {
        /// <summary>
        /// List configuration.
        /// </summary>
	    protected IVirtualScrollListConfig m_Config;
        /// <summary>
        /// Raised on Scroll begin. Should be called once for the scroll gesture.
        /// </summary>
        public event Action<Vector2> Scroll;
        /// <summary>
        /// Raised after Scroll action called. Should be called once for each frame. 
        /// </summary>
        public event Action PostScroll;
        /// <summary>
        /// Obtain whether scroll action is active this frame.
        /// </summary>
        public bool IsScrolling { get; protected set; }
        /// <summary>
        /// Initialize with specified controller configuration.
        /// </summary>
        /// <param name="aConfig">Config.</param>
        public virtual void Init (IVirtualScrollListConfig aConfig)
        {
            // The config is only stored here; derived classes read it later.
            m_Config = aConfig;
        }

        /// <summary>
        /// Dispatch Scroll and PostScroll events.
        /// </summary>
        /// <param name="aDelta">Scroll delta.</param>
        protected virtual void DispatchScrollEvent (Vector2 aDelta)
        {
            // IsScrolling is true only while Scroll handlers run, so a handler can tell
            // scroll-driven changes apart from other ones.
            if (Scroll != null) {
                IsScrolling = true;
                Scroll (aDelta);
                // IsScrolling is reset only when Scroll returns normally; if a handler throws, it
                // stays true and PostScroll is skipped.
                IsScrolling = false;
            }
            // PostScroll fires even with no Scroll listeners, once per dispatch, after every
            // Scroll handler has finished.
            if (PostScroll != null)
                PostScroll ();
        }

        public abstract void OnScroll (PointerEventData aEventData);
    }
}
