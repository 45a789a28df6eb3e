using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The default drag behaviour: a drag on the mask moves the container along the list's axis,
    /// and on release the list goes on with the drag's speed, slowing down until it stops or leaves
    /// its bounds.
    /// </summary>
    public class DefaultDragBehaviour : UnityBehaviour, IDragBehaviour
    {
        /// <summary>
        /// Speed of the throw after release, as a share of the drag's speed.
        /// </summary>
        public float m_MomentumVelocity = 1.0f;

        /// <summary>
        /// How fast the throw slows down: the speed drops by twice this many units per second,
        /// every second.
        /// </summary>
        public float m_MomentumDecay = 2000.0f;

        protected IVirtualScrollListConfig m_Config;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected VirtualScrollDragInput m_DragInput;
        protected bool m_IsVertical;
        protected bool m_IsDragging;
        protected Vector2 m_FrameDrag;
        protected Vector2 m_Velocity;
        protected DampVector2 m_Momentum;

        public event Action Released;

        public bool IsMoving
        {
            get { return m_IsDragging || m_Momentum != null; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Listens to the drag input on the mask, adding one there if the prefab has none.
        /// </summary>
        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_IsVertical = m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom
                || m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop;

            m_DragInput = m_Config.Mask.GetComponent<VirtualScrollDragInput>();
            if (m_DragInput == null)
            {
                m_DragInput = m_Config.Mask.AddComponent<VirtualScrollDragInput>();
            }
            m_DragInput.BeginDrag += DragInputOnBeginDrag;
            m_DragInput.Drag += DragInputOnDrag;
            m_DragInput.EndDrag += DragInputOnEndDrag;
            m_ItemContainer.StopMovingRequested += ItemContainerOnStopMovingRequested;
        }

        protected virtual void DragInputOnBeginDrag()
        {
            if (!enabled)
                return;

            // Stops any scroll or throw in progress; the finger takes over.
            m_ItemContainer.StopMoving();
            m_IsDragging = true;
            m_FrameDrag = Vector2.zero;
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// The screen delta is scaled to canvas units and kept to the list's axis.
        /// </summary>
        protected virtual void DragInputOnDrag(Vector2 aDelta)
        {
            if (!m_IsDragging)
                return;

            var multiplier = m_Config.ScrollMultiplier;
            var translation = m_IsVertical
                ? new Vector2(0.0f, aDelta.y * multiplier.y)
                : new Vector2(aDelta.x * multiplier.x, 0.0f);
            m_FrameDrag += translation;
            m_ItemContainer.TranslateTo(m_ItemContainer.LocalPosition + (Vector3) translation);
        }

        protected virtual void DragInputOnEndDrag()
        {
            if (!m_IsDragging)
                return;

            m_IsDragging = false;
            m_Momentum = DampVector2.Start(m_Velocity * m_MomentumVelocity,
                new Vector2(m_MomentumDecay, m_MomentumDecay), Time.time, m_ItemContainer.LocalPosition);
            if (m_Momentum == null)
            {
                RaiseReleased();
            }
        }

        /// <summary>
        /// While dragging, measures the drag's speed over the last frame; after release, moves the
        /// container along the slowing throw, which ends early once the content leaves its bounds.
        /// </summary>
        protected virtual void Update()
        {
            if (m_IsDragging)
            {
                m_Velocity = m_FrameDrag * (1.0f / Time.deltaTime);
                m_FrameDrag = Vector2.zero;
                return;
            }

            if (m_Momentum == null)
                return;

            // The bounds are read before the move, once the list shows the items at the last
            // position.
            var finished = m_Scroller.IsOutOfBound;
            if (!finished)
            {
                Vector2 position;
                finished = m_Momentum.Update(Time.time, out position);
                m_ItemContainer.TranslateTo(position);
            }
            if (finished)
            {
                m_Momentum = null;
                RaiseReleased();
            }
        }

        protected virtual void ItemContainerOnStopMovingRequested()
        {
            m_IsDragging = false;
            m_Momentum = null;
        }

        protected virtual void RaiseReleased()
        {
            if (Released != null)
            {
                Released();
            }
        }
    }
}
