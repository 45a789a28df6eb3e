using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Virtual scroll list item container.
    /// Implements IVirtualScrollListItemContainer.
    /// </summary>
    public class VirtualScrollListItemContainer : UnityBehaviour, IVirtualScrollListItemContainer
    {
        /// <summary>
        /// The m bottom.
        /// </summary>
        protected float m_Bottom;

        /// <summary>
        /// The m children.
        /// </summary>
        protected List<IVirtualScrollItemInfo> m_Children;

        /// <summary>
        /// The m configuration.
        /// </summary>
        protected IVirtualScrollListConfig m_Config;

        // Cache
        /// <summary>
        /// The m container transform.
        /// </summary>
        protected RectTransform m_ContainerTransform;

        /// <summary>
        /// The m first child, used for size calculation.
        /// </summary>
        protected IVirtualScrollItemInfo m_FirstChild;

        /// <summary>
        /// The m height.
        /// </summary>
        protected float m_Height;

        /// <summary>
        /// The m invalid extent children.
        /// </summary>
        protected bool m_InvalidExtentChildren;

        /// <summary>
        /// The m invalid size.
        /// </summary>
        protected bool m_InvalidSize;

        /// <summary>
        /// The m last child, used for size calculation.
        /// </summary>
        protected IVirtualScrollItemInfo m_LastChild;

        /// <summary>
        /// The m left.
        /// </summary>
        protected float m_Left;

        /// <summary>
        /// The m right.
        /// </summary>
        protected float m_Right;

        /// <summary>
        /// The m top.
        /// </summary>
        protected float m_Top;

        /// <summary>
        /// The m width.
        /// </summary>
        protected float m_Width;
        /// <summary>
        /// The clamp behaviour.
        /// </summary>
        protected IClampBehaviour m_ClampBehaviour;

        /// <summary>
        /// Gets the maximum top.
        /// 
        /// Note that if these are changed the position will be refreshed in 
        /// scroll list (Ex: when using scrollbar...)
        /// </summary>
        /// <value>The maximum top.</value>
        public virtual float MaxTop { get; private set; }

        /// <summary>
        /// Gets the maximum bottom.
        /// </summary>
        /// <value>The maximum bottom.</value>
        public virtual float MaxBottom { get; private set; }

        /// <summary>
        /// Gets the maximum right.
        /// </summary>
        /// <value>The maximum right.</value>
        public virtual float MaxRight { get; private set; }

        /// <summary>
        /// Gets the maximum left.
        /// </summary>
        /// <value>The maximum left.</value>
        public virtual float MaxLeft { get; private set; }
        /// <summary>
        /// Occurs when bound changed.
        /// </summary>
        public event Action BoundChanged;
        /// <summary>
        /// Occurs when position changed.
        /// </summary>
        public event Action PositionChanged;
        /// <summary>
        /// Notify consumer that they should based request to consumer
        /// </summary>
        public event Action StopMovingRequested;

        /// <summary>
        /// Initializes with configuration
        /// </summary>
        /// <param name="aConfig">Config.</param>
        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            // Init must run before any other member is used. The children list is created here, so
            // the Height and edge getters would throw a NullReferenceException before Init.
            m_Config = aConfig;
            m_Children = new List<IVirtualScrollItemInfo>();

            //
            // Caching references for faster acces
            //
            m_ClampBehaviour = m_Config.GetBehaviour<IClampBehaviour>();

            //
            // Initializing container
            //
            m_ContainerTransform = new GameObject("Container", typeof (RectTransform)).transform as RectTransform;
            // The container is created at runtime under the mask so that it follows the mask's
            // placement. Its local position and scale are reset so that item coordinates map
            // one-to-one.
            m_ContainerTransform.SetParent(m_Config.MaskTransform);
            m_ContainerTransform.localPosition = Vector3.zero;
            m_ContainerTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// Translate the specified container position.
        /// </summary>
        /// <param name="aTranslation">The translation amount.</param>
        public virtual void Translate(Vector3 aTranslation)
        {
            // The container is moved and the clamp behaviour receives its local position, which
            // is then assigned back as the local position.
            m_ContainerTransform.Translate(aTranslation);
            LocalPosition = m_ClampBehaviour.Clamp(m_ContainerTransform.localPosition);

            if (PositionChanged != null)
            {
                PositionChanged();
            }
        }
        /// <summary>
        /// Only facade call!
        /// </summary>
        /// <param name="aTranslation">The translation amount.</param>
        public virtual void TranslateWithoutEvent(Vector3 aTranslation)
        {
            // This performs the same move and clamp as Translate but raises no PositionChanged
            // event, for callers that update dependent views themselves.
            m_ContainerTransform.Translate(aTranslation);
            LocalPosition = m_ClampBehaviour.Clamp(m_ContainerTransform.localPosition);
        } 
        /// <summary>
        /// Stops the moving.
        /// </summary>
        public void StopMoving()
        {
            if (StopMovingRequested != null)
            {
                StopMovingRequested();
            }
        }

        /// <summary>
        /// Translate to the specified container position.
        /// </summary>
        /// <param name="aPosition">The position we want to be.</param>
        public virtual void TranslateTo(Vector3 aPosition)
        {
            // The position is clamped and then applied directly as the local position.
            LocalPosition = m_ClampBehaviour.Clamp(aPosition);
            if (PositionChanged != null)
            {
                PositionChanged();
            }
        }

        /// <summary>
        /// Only facade call!
        /// </summary>
        /// <param name="aPosition">The position we want to be.</param>
        public virtual void TranslateToWithoutEvent(Vector3 aPosition)
        {
            LocalPosition = m_ClampBehaviour.Clamp(aPosition);
        }
        /// <summary>
        /// 
        /// Add a child.
        /// 
        /// Tell to scroll item container that item has to be calculated..
        /// </summary>
        /// <param name="aChild">Child.</param>
        public virtual void AddChild(IVirtualScrollItemInfo aChild)
        {
            m_Children.Add(aChild);

            // A child without a renderer is only registered here; it is parented once SetTarget
            // raises OnTargetSet.
            if (aChild.Target != null)
            {
                AddChild_Internal(aChild);
            }
            else
            {
                aChild.OnTargetSet += AddChild_Internal;
            }

            // Recalculate bounds
            InvalidateSize();
            // Both caches are only flagged as invalid; the work is deferred to the next getter
            // that needs it, so several adds cost one recalculation.
            InvalidateExtentItems();
        }

        /// <summary>
        /// 
        /// Remove child.
        /// 
        /// Tell to scroll item container that item has to be recalculated.
        /// </summary>
        /// <param name="aChild">Child.</param>
        public virtual void RemoveChild(IVirtualScrollItemInfo aChild)
        {
            // This unsubscribes in case the child never received a target, so a removed child
            // cannot reparent a renderer into this container later.
            aChild.OnTargetSet -= AddChild_Internal;

            // Removing a child does not unparent its renderer; only the bookkeeping and bounds are
            // affected.
            m_Children.Remove(aChild);

            // Recalculate bounds
            InvalidateSize();
            InvalidateExtentItems();
        }

        /// <summary>
        /// Gets the local position.
        /// </summary>
        /// <value>The local position.</value>
        public virtual Vector3 LocalPosition
        {
            get { return m_ContainerTransform.localPosition; }
            protected set { m_ContainerTransform.localPosition = value; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public virtual float Height
        {
            get
            {
                // An empty list reports 0 without touching the cached values, so stale sizes from
                // removed items never leak out.
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Height;
            }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public virtual float Width
        {
            get
            {
                // Like Height, this uses the item extents rather than the configured max bounds.
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Width;
            }
        }

        ////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets the maximum height.
        /// </summary>
        /// <value>The maximum height.</value>
        public virtual float MaxHeight
        {
            get
            {
                // The max values are set from outside through SetMaxBounds and are 0 until then.
                return MaxTop - MaxBottom;
            }
        }

        /// <summary>
        /// Gets the maximum width.
        /// </summary>
        /// <value>The maximum width.</value>
        public virtual float MaxWidth
        {
            get
            {
                return MaxRight - MaxLeft;
            }
        }

        ///////////////////////////////////////////////

        /// <summary>
        /// Gets the top.
        /// </summary>
        /// <value>The top.</value>
        public virtual float Top
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Top;
            }
        }

        /// <summary>
        /// Gets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public virtual float Bottom
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Bottom;
            }
        }

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public virtual float Right
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Right;
            }
        }

        /// <summary>
        /// Gets the left.
        /// </summary>
        /// <value>The left.</value>
        public virtual float Left
        {
            get
            {
                if (m_Children.Count == 0)
                {
                    return 0.0f;
                }
                if (m_InvalidSize)
                {
                    RecalculateSize();
                }
                return m_Left;
            }
        }

        //////////////////////////////////

        /// <summary>
        /// Gets the current top.
        /// </summary>
        /// <value>The current top.</value>
        public virtual float CurrentTop
        {
            // Adds the container offset to the content-space edge to give the edge position in the
            // mask's space. For example, a Top of 200 with a y of -50 gives 150.
            get { return Top + LocalPosition.y; }
        }

        /// <summary>
        /// Gets the current bottom.
        /// </summary>
        /// <value>The current bottom.</value>
        public virtual float CurrentBottom
        {
            get { return Bottom + LocalPosition.y; }
        }

        /// <summary>
        /// Gets the current right.
        /// </summary>
        /// <value>The current right.</value>
        public virtual float CurrentRight
        {
            get { return Right + LocalPosition.x; }
        }

        /// <summary>
        /// Gets the current left.
        /// </summary>
        /// <value>The current left.</value>
        public virtual float CurrentLeft
        {
            get { return Left + LocalPosition.x; }
        }

        //////////////////////////////////////

        /// <summary>
        /// Gets the first item.
        /// </summary>
        /// <value>The first item.</value>
        public virtual IVirtualScrollItemInfo FirstItem
        {
            get
            {
                if (m_InvalidExtentChildren)
                {
                    FindExtentChildren();
                }
                return m_FirstChild;
            }
        }

        /// <summary>
        /// Gets the last item.
        /// </summary>
        /// <value>The last item.</value>
        public virtual IVirtualScrollItemInfo LastItem
        {
            get
            {
                if (m_InvalidExtentChildren)
                {
                    FindExtentChildren();
                }
                return m_LastChild;
            }
        }

        /////////////////////////////////////////////

        /// <summary>
        /// 
        /// Invalidate the size of scroll items.
        /// 
        /// Recalculate bounds.
        /// </summary>
        public virtual void InvalidateSize()
        {
            // Setting the flag is cheap; the real work happens lazily in RecalculateSize.
            m_InvalidSize = true;
        }

        /// <summary>
        /// 
        /// Invalidate the extent items.
        /// 
        /// This recalculate minimum and maximum position of the items displayed.
        /// </summary>
        public virtual void InvalidateExtentItems()
        {
            m_InvalidExtentChildren = true;
        }

        /// <summary>
        /// 
        /// Set the bounds that configure the maximum display area.
        /// </summary>
        /// <param name="aMaxTop">Max top.</param>
        /// <param name="aMaxBottom">Max bottom.</param>
        /// <param name="aMaxLeft">Max left.</param>
        /// <param name="aMaxRight">Max right.</param>
        public virtual void SetMaxBounds(float aMaxTop, float aMaxBottom, float aMaxLeft, float aMaxRight)
        {
            // This returns early when nothing changed, so BoundChanged listeners only run when a
            // value actually differs.
            if (MaxTop == aMaxTop && MaxBottom == aMaxBottom &&
                MaxLeft == aMaxLeft && MaxRight == aMaxRight)
            {
                return;
            }

            MaxTop = aMaxTop;
            MaxBottom = aMaxBottom;
            MaxLeft = aMaxLeft;
            MaxRight = aMaxRight;

            if (BoundChanged != null)
            {
                BoundChanged();
            }
        }

        /// <summary>
        /// Internals the adding child.  Private method
        /// </summary>
        /// <param name="aChild">Child.</param>
        protected virtual void AddChild_Internal(IVirtualScrollItemInfo aChild)
        {
            // The handler unsubscribes itself first so that a later SetTarget on the same info
            // does not reparent it again.
            aChild.OnTargetSet -= AddChild_Internal;
            aChild.Target.SetParent(m_ContainerTransform);
            // After reparenting, the stored position is pushed so that the renderer sits at its
            // virtual coordinates within the container.
            aChild.Target.UpdatePosition(aChild.Position);
        }

        /// <summary>
        /// 
        /// Recalculate the size of the container.
        /// 
        /// The size is based on the overlapping of each items.
        /// </summary>
        protected virtual void RecalculateSize()
        {
            // The extents are refreshed first because the bounds depend on which items are first
            // and last by index.
            if (m_InvalidExtentChildren)
            {
                FindExtentChildren();
            }

            if (m_FirstChild == null || m_LastChild == null)
            {
                // While there are no children the invalid flag stays set, so the next call tries
                // again.
                return;
            }

            // This assumes the item with the lowest index holds the top-left edge and the highest
            // index holds the bottom-right edge, which fits a top-to-bottom, left-to-right fill.
            // With a first Top of 100 and a last Bottom of -300, the height is 400.
            m_Top = m_FirstChild.Top;
            m_Left = m_FirstChild.Left;
            m_Bottom = m_LastChild.Bottom;
            m_Right = m_LastChild.Right;

            m_Height = m_Top - m_Bottom;
            m_Width = m_Right - m_Left;

            m_InvalidSize = false;
        }

        /// <summary>
        /// 
        /// Recalculate 1st and last item
        /// </summary>
        protected virtual void FindExtentChildren()
        {
            // Both start from the first element, and the scan then picks the lowest and highest
            // Index. The list order does not matter; for duplicate indexes the earliest one wins.
            m_FirstChild = m_Children.Count > 0 ? m_Children[0] : null;
            m_LastChild = m_Children.Count > 0 ? m_Children[0] : null;

            if (m_FirstChild != null && m_LastChild != null)
            {
                for (int i = 1; i < m_Children.Count; i++)
                {
                    if (m_Children[i].Index < m_FirstChild.Index)
                    {
                        m_FirstChild = m_Children[i];
                    }
                    if (m_Children[i].Index > m_LastChild.Index)
                    {
                        m_LastChild = m_Children[i];
                    }
                }
            }

            m_InvalidExtentChildren = false;
        }

        GameObject IVirtualScrollListItemContainer.gameObject
        {
            get { return base.gameObject; }
        }
    }
}
