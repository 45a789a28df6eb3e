/*
 * Stacks list items along y and scrolls the item container vertically. The first item gets an edge
 * at zero. Items before the middle index are placed from their next neighbour and items after it
 * from their previous one; TopToBottom grows downward and BottomToTop grows upward.
 * UpdateReferenceIndexes makes the item closest to the container origin the middle. The ScrollTo
 * overloads map an index, a distance or a percentage to a container y.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollListVertical : AbstractVirtualScrollList<VirtualScrollItemInfo>
    {
        protected override void PositionFirstItem()
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                    // Needs at least one item. A negative half height puts the first item's top
                    // edge at zero, so later items can hang below it.
                    m_ItemList[0].SetY(-m_ItemList[0].HalfHeight);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Top);
                    break;

                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                    // Bottom-to-top places the first item above zero and snaps the container to
                    // the bottom end.
                    m_ItemList[0].SetY(m_ItemList[0].HalfHeight);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Bottom);
                    break;

                default:
                    Debug.LogWarning(
                        $"VirtualScrollListVertical::PositionFirstItem -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                    );
                    break;
            }
        }

        protected override void RepositionBeforeCenter()
        {
            // Descends from Mid so the item at i + 1 is already placed. For TopToBottom, earlier
            // items sit above: neighbour top 50, half height 20, padding 5 gives centre 75.
            for (int i = m_ScrollIndex.Mid - 1; i >= 0; i--)
            {
                switch (m_Config.FillDirection)
                {
                    case VirtualScrollListEnum.EFillDirection.TopToBottom:
                        {
                            float top = i < m_ItemList.Count - 1 ? m_ItemList[i + 1].Top : 0.0f;
                            m_ItemList[i].SetY(top + m_ItemList[i].HalfHeight + m_Config.PaddingBetweenItems);
                            break;
                        }

                    case VirtualScrollListEnum.EFillDirection.BottomToTop:
                        {
                            float bottom = i < m_ItemList.Count - 1 ? m_ItemList[i + 1].Bottom : 0.0f;
                            m_ItemList[i].SetY(bottom - m_ItemList[i].HalfHeight - m_Config.PaddingBetweenItems);
                            break;
                        }

                    default:
                        Debug.LogWarning(
                            $"VirtualScrollListVertical::RepositionBeforeCenter -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                        );
                        break;
                }
            }
        }

        protected override void RepositionAfterCenter()
        {
            // Ascends from Mid so the item at i − 1 is already placed. For TopToBottom, each later
            // item goes below its predecessor's bottom edge plus padding.
            for (int i = m_ScrollIndex.Mid + 1; i < m_ItemList.Count; i++)
            {
                switch (m_Config.FillDirection)
                {
                    case VirtualScrollListEnum.EFillDirection.TopToBottom:
                        {
                            float bottom = i > 0 ? m_ItemList[i - 1].Bottom : 0.0f;
                            m_ItemList[i].SetY(bottom - m_ItemList[i].HalfHeight - m_Config.PaddingBetweenItems);
                            break;
                        }

                    case VirtualScrollListEnum.EFillDirection.BottomToTop:
                        {
                            float top = i > 0 ? m_ItemList[i - 1].Top : 0.0f;
                            m_ItemList[i].SetY(top + m_ItemList[i].HalfHeight + m_Config.PaddingBetweenItems);
                            break;
                        }

                    default:
                        Debug.LogWarning(
                            $"VirtualScrollListVertical::RepositionAfterCenter -- Unsupported {nameof(VirtualScrollListEnum.EFillDirection)}: {m_Config.FillDirection}", gameObject
                        );
                        break;
                }
            }
        }

        protected override void UpdateReferenceIndexes()
        {
            float smallestDistance = float.MaxValue;
            int index = 0;
            // Distance from the container origin along y after the container offset; strict
            // comparison keeps the first of equally close items.
            foreach (var item in m_ItemList)
            {
                var distance = Mathf.Abs(m_ItemContainer.LocalPosition.y + item.Position.y);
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

            // Expressed as a distance from MaxTop; with the overload below, the container y
            // becomes −item.y and brings that item's centre to the origin.
            ScrollTo(-m_ItemList[aIndex].Position.y + m_ItemContainer.MaxTop);
        }

        public override void ScrollTo(float aPosition)
        {
            var endPosition = m_ItemContainer.LocalPosition;
            // Only y changes; the current container x is kept. The boolean passed here differs
            // from the horizontal list's.
            endPosition.y = -m_ItemContainer.MaxTop + aPosition;

            m_ScrollBehaviour.ScrollTo(false, endPosition);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            // 0 maps to the top end and 1 to the full MaxHeight.
            ScrollTo(m_ItemContainer.MaxHeight * aPercent);
        }
    }
}
