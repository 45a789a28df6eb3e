using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Contains scrolll list item position and dimention.
    /// </summary>
    public class VirtualScrollItemInfo : IVirtualScrollItemInfo
    {
        /// <summary>
        /// The bounds.
        /// </summary>
        private Rect m_Bounds;
        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>The target.</value>
        public virtual IVirtualScrollItem Target { get; private set; }
        /// <summary>
        /// Gets the entry.
        /// </summary>
        /// <value>The entry.</value>
        public virtual IVirtualScrollEntry Entry { get; set; }
        /// <summary>
        /// Raises the size changed event.
        /// </summary>
        public event Action<int> SizeChanged;
        /// <summary>
        /// Raises the target set event.
        /// </summary>
        public event Action<IVirtualScrollItemInfo> OnTargetSet;
        /// <summary>
        /// 
        /// Gets the bounds.
        /// 
        /// Item's bounds
        /// </summary>
        /// <value>The bounds.</value>
        public virtual Rect Bounds { get { return m_Bounds; } }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        public virtual int Index { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public virtual VirtualScrollListEnum.EScrollItemInfoState State { get; set; }

        /// <summary>
        /// 
        /// Execute initialization
        /// 
        /// Give a specific size to the item
        /// 
        /// SHORTCUT for:
        ///     Init(Entry);
        /// </summary>
        /// <param name="aSize">The size.</param>
        /// <param name="aEntry">The entry.</param>
        /// <param name="aIndex">Index.</param>
        public virtual void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex)
        {
            // Bounds are reset before UpdateSize so the new size lands on a zero position;
            // SizeChanged fires with the Index set just above, so Index must be assigned first.
            Entry = aEntry;
            // Reinitialising a reused info drops any previous position and size; callers must
            // reposition it after Init.
            m_Bounds = new Rect();
            Index = aIndex;

            UpdateSize(aSize);
        }

        /// <summary>
        /// 
        /// Execute simple initialization
        /// 
        /// SHORTCUT for:
        ///     Init(Entry);
        /// </summary>
        /// <param name="aEntry">The entry.</param>
        /// <param name="aIndex">Index.</param>
        public virtual void Init(IVirtualScrollEntry aEntry, int aIndex)
        {
            // Unlike the sized overload this leaves the size at zero and raises no SizeChanged
            // event, so listeners see nothing until UpdateSize is called.
            Entry = aEntry;
            m_Bounds = new Rect();
            Index = aIndex;
        }

        /// <summary>
        /// 
        /// Set a new target to the item
        /// 
        /// The position of the item will be updated with it's current position.
        /// </summary>
        /// <param name="aTarget">The item to load and display.</param>
        public virtual void SetTarget(IVirtualScrollItem aTarget)
        {
            // Target is stored even when null, which detaches the info from its renderer; the
            // early return then skips UnPool and OnTargetSet.
            Target = aTarget;
            if (Target == null)
            {
                return;
            }

            // UnPool receives this info, so the target reads the current bounds here; the position
            // must already be set before a target is assigned.
            Target.UnPool(this);

            if (OnTargetSet != null)
            {
                // The item container subscribes here while an info has no target, so it can parent
                // the renderer only once one exists.
                OnTargetSet(this);
            }
        }

        /// <summary>
        /// Sets the x position.
        /// </summary>
        /// <param name="aX">The new X position.</param>
        public virtual void SetX(float aX)
        {
            // Keeps the current Y, so moving along one axis never disturbs the other.
            SetPosition(aX, Bounds.position.y);
        }

        /// <summary>
        /// Sets the y position.
        /// </summary>
        /// <param name="aY">The new Y position.</param>
        public virtual void SetY(float aY)
        {
            SetPosition(Bounds.position.x, aY);
        }

        /// <summary>
        /// Sets both X and Y.
        /// </summary>
        /// <param name="aX">The new X position.</param>
        /// <param name="aY">The new Y position.</param>
        public virtual void SetPosition(float aX, float aY)
        {
            // The stored bounds are updated first, so the target always receives the same value
            // that Position and the edge properties report.
            m_Bounds.position = new Vector2(aX, aY);
            if (Target != null)
            {
                Target.UpdatePosition(Bounds.position);
            }
        }

        /// <summary>
        /// 
        /// Update the size of the item
        /// 
        /// Updates the target to reflect the new size.
        /// 
        /// <warning>
        /// Don't update the position of the target according to the
        /// new size or we might hit some inconsistency.
        /// </warning>
        /// </summary>
        /// <see cref="IVirtualScrollItem.UpdatePosition"/>
        /// <param name="aSize">The size.</param>
        public virtual void UpdateSize(Vector2 aSize)
        {
            // Only the size changes; the position stays as the centre, so Left, Right, Top and
            // Bottom all move symmetrically around it.
            m_Bounds.size = aSize;
            if (SizeChanged != null)
            {
                // Passes the index rather than the info, so listeners locate the item by its
                // position in the list.
                SizeChanged(Index);
            }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public virtual Vector2 Size { get { return Bounds.size; } }

        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>The position.</value>
        public virtual Vector2 Position { get { return Bounds.position; } }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public virtual float Width { get { return Size.x; } }

        /// <summary>
        /// Gets the half width.
        /// </summary>
        /// <value>The half width.</value>
        public virtual float HalfWidth { get { return Width * 0.5f; } }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public virtual float Height { get { return Size.y; } }

        /// <summary>
        /// Gets the half height.
        /// </summary>
        /// <value>The half height.</value>
        public virtual float HalfHeight { get { return Height * 0.5f; } }

        /// <summary>
        /// Gets the left.
        /// </summary>
        /// <value>The left.</value>
        public virtual float Left { get { return Bounds.position.x - HalfWidth; } }

        /// <summary>
        /// Gets the right.
        /// </summary>
        /// <value>The right.</value>
        public virtual float Right { get { return Bounds.position.x + HalfWidth; } }

        /// <summary>
        /// Gets the top.
        /// </summary>
        /// <value>The top.</value>
        public virtual float Top { get { return Bounds.position.y + HalfHeight; } }

        /// <summary>
        /// Gets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public virtual float Bottom { get { return Bounds.position.y - HalfHeight; } }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public virtual object Data { get { return Entry.Data; } }
    }
}
