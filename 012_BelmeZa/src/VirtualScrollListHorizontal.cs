/*
 * Lays out list items side by side along x and scrolls the item container horizontally. The first
 * item gets an edge at zero. Items before the current middle index are placed outward from their
 * next neighbour, and items after it outward from their previous neighbour, with the fill
 * direction choosing which side each group goes to. UpdateReferenceIndexes then picks as middle
 * the item closest to the container origin. The ScrollTo overloads turn an index, a distance or a
 * percentage into a container x and hand it to the scroll behaviour.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollListHorizontal : AbstractVirtualScrollList<VirtualScrollItemInfo>
    {
        /// <summary>
        /// Needs at least one item in m_ItemList. Offsetting by half the width puts the first
        /// item's left edge (LeftToRight) or right edge (RightToLeft) on zero before the container
        /// snaps to that end.
        /// </summary>
        protected override void PositionFirstItem()
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    m_ItemList[0].SetX(m_ItemList[0].HalfWidth);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Left);
                    break;

                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    m_ItemList[0].SetX(-m_ItemList[0].HalfWidth);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Right);
                    break;

                default:
                    Debug.LogWarning(
                        $"VirtualScrollListHorizontal::PositionFirstItem -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                    );
                    break;
            }
        }

        protected override void RepositionBeforeCenter()
        {
            // Walks downward from Mid so each item's neighbour at i + 1 is already placed; the 0
            // fallback only applies when there is no later item.
            for (int i = m_ScrollIndex.Mid - 1; i >= 0; i--)
            {
                switch (m_Config.FillDirection)
                {
                    case VirtualScrollListEnum.EFillDirection.LeftToRight:
                        {
                            float left = i < m_ItemList.Count - 1 ? m_ItemList[i + 1].Left : 0.0f;
                            // Example: neighbour left edge −50, item width 100, padding 10 gives
                            // centre −110, so the item spans −160 to −60, leaving a 10-unit gap.
                            m_ItemList[i].SetX(left - m_ItemList[i].HalfWidth - m_Config.PaddingBetweenItems);
                            break;
                        }

                    case VirtualScrollListEnum.EFillDirection.RightToLeft:
                        {
                            float right = i < m_ItemList.Count - 1 ? m_ItemList[i + 1].Right : 0.0f;
                            m_ItemList[i].SetX(right + m_ItemList[i].HalfWidth + m_Config.PaddingBetweenItems);
                            break;
                        }

                    default:
                        Debug.LogWarning(
                            $"VirtualScrollListHorizontal::RepositionBeforeCenter -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                        );
                        break;
                }
            }
        }

        protected override void RepositionAfterCenter()
        {
            // Walks upward from Mid so the item at i − 1 is placed first; items past Mid go right
            // for LeftToRight and left for RightToLeft.
            for (int i = m_ScrollIndex.Mid + 1; i < m_ItemList.Count; i++)
            {
                switch (m_Config.FillDirection)
                {
                    case VirtualScrollListEnum.EFillDirection.LeftToRight:
                        {
                            float right = i > 0 ? m_ItemList[i - 1].Right : 0.0f;
                            m_ItemList[i].SetX(right + m_ItemList[i].HalfWidth + m_Config.PaddingBetweenItems);
                            break;
                        }

                    case VirtualScrollListEnum.EFillDirection.RightToLeft:
                        {
                            float left = i > 0 ? m_ItemList[i - 1].Left : 0.0f;
                            m_ItemList[i].SetX(left - m_ItemList[i].HalfWidth - m_Config.PaddingBetweenItems);
                            break;
                        }

                    default:
                        Debug.LogWarning(
                            $"VirtualScrollListHorizontal::RepositionAfterCenter -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                        );
                        break;
                }
            }
        }

        protected override void UpdateReferenceIndexes()
        {
            float smallestDistance = float.MaxValue;
            int index = 0;
            // Adding the container offset to an item's x gives its distance from the container's
            // origin in parent space; on ties the earlier item wins because the comparison is
            // strict.
            foreach (var item in m_ItemList)
            {
                var distance = Mathf.Abs(m_ItemContainer.LocalPosition.x + item.Position.x);
                if (distance < smallestDistance)
                {
                    smallestDistance = distance;
                    index = item.Index;
                }
            }
            m_ScrollIndex.SetMid(index);
        }

        public override void ScrollTo(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_ItemList.Count)
                return;

            // Converts the item's centre into a distance from MaxLeft. Combined with the overload
            // below, the container x becomes −item.x, so an item at x 250 puts the container at
            // −250.
            ScrollTo(m_ItemList[aIndex].Position.x - m_ItemContainer.MaxLeft);
        }

        public override void ScrollTo(float aPosition)
        {
            var endPosition = m_ItemContainer.LocalPosition;
            // Only x changes; the container's current y is kept.
            endPosition.x = -m_ItemContainer.MaxLeft - aPosition;

            m_ScrollBehaviour.ScrollTo(true, endPosition);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            // The clamped percent scales MaxWidth, so 0.5 scrolls to half of the container's full
            // width.
            ScrollTo(m_ItemContainer.MaxWidth * aPercent);
        }
    }
}
