using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// A pooled list item view. UnPool attaches its info and resizes the RectTransform, Pool clears
    /// the info, and the position and parent methods place it under the container.
    /// </summary>
    public class VirtualScrollItem : UnityBehaviour, IVirtualScrollItem
    {
        public bool m_IsDraggable;

        protected virtual RectTransform RectTransform
        {
            get { return (RectTransform) transform; }
        }

        public IVirtualScrollItemInfo Info { get; private set; }

        public virtual Vector2 Size
        {
            get
            {
                Rect rt = RectTransform.rect;
                // Both values come from the current rect, not from Info.Size; with stretched
                // anchors sizeDelta set in UnPool is not the rect size.
                return new Vector2(rt.width, RectTransform.rect.height);
            }
        }

        public virtual void UpdatePosition(Vector2 aPosition)
        {
            transform.localPosition = aPosition;
        }

        public virtual bool IsDraggable
        {
            get { return m_IsDraggable; }
        }

        public virtual void Pool()
        {
            Info = null;
        }

        public virtual void UnPool(IVirtualScrollItemInfo aInfo)
        {
            Info = aInfo;
            // Info stays null while pooled, so it should only be read between UnPool and Pool.
            RectTransform.sizeDelta = aInfo.Size;
        }

        public virtual void SetParent(Transform aParent)
        {
            // Passing false keeps local position, rotation and scale, so positions set through
            // UpdatePosition stay in the new parent's space.
            transform.SetParent(aParent, false);
        }
    }
}
