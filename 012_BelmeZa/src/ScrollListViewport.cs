/*
 * Exposes the scroll list's visible area, the mask RectTransform from the config, as edges and
 * sizes inset by the configured padding. Init must run before any property is read, since every
 * property dereferences the config and the rect. Unity's Start marks the viewport ready and raises
 * Ready once.
 */
using UnityEngine;
using System;

namespace BelmeZa
{
    public class ScrollListViewport : UnityBehaviour, IScrollListViewport
    {
        protected IVirtualScrollListConfig m_Config;
        protected RectTransform m_RectTransform;

        public event Action Ready;

        public virtual bool IsReady { get; private set; }

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_RectTransform = (RectTransform) m_Config.MaskTransform;
        }

        /// <summary>
        /// Rect coordinates are local to the mask, so Top is yMax minus the top padding; Bottom,
        /// Left and Right inset the other edges the same way.
        /// </summary>
        public virtual float Top
        {
            get { return m_RectTransform.rect.yMax - m_Config.PaddingTop; }
        }

        public virtual float Bottom
        {
            get { return m_RectTransform.rect.yMin + m_Config.PaddingBottom; }
        }

        public virtual float Left
        {
            get { return m_RectTransform.rect.xMin + m_Config.PaddingLeft; }
        }

        public virtual float Right
        {
            get { return m_RectTransform.rect.xMax - m_Config.PaddingRight; }
        }

        public virtual float Height
        {
            get { return m_RectTransform.rect.height - (m_Config.PaddingTop + m_Config.PaddingBottom); }
        }

        public virtual float Width
        {
            get { return m_RectTransform.rect.width - (m_Config.PaddingLeft + m_Config.PaddingRight); }
        }

        /// <summary>
        /// Center is the unpadded rect center and ignores the padding.
        /// </summary>
        public virtual Vector2 Center
        {
            get { return m_RectTransform.rect.center; }
        }

        /// <summary>
        /// Listeners added after this has run miss the event, so they should check IsReady first.
        /// </summary>
        public virtual void Start()
        {
            IsReady = true;
            if (Ready != null)
            {
                Ready();
            }
        }
    }
}
