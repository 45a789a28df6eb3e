/*
 * Builds a virtual scroll list by hand, in the layout its prefab would hold, and fills it with
 * entries of one preloaded 280 x 100 item. Layout, recycling, scrolling, dragging, momentum and
 * the scrollbar are then checked against numbers derived from the 300 x 400 mask. Every test calls
 * BuildList first, which resets the engine, so the fields describe only the running test's list.
 * For a vertical list of 20 items the content is 2000 tall: the top rest position is y 200 and the
 * bottom is 200 + 2000 − 400 = 1800.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class VirtualScrollTests
{
	// Resources/UI/ScrollItem.json: a VirtualScrollItem of 280 x 100.
	private static readonly RData ItemRData = new RData("UI", "ScrollItem", typeof(GameObject));

	private VirtualScrollList m_List;
	private VirtualScrollListConfig m_Config;
	private VirtualScrollDragInput m_DragInput;
	/// <summary>
	/// This counts RendererInstanciated events. With recycling it never goes above the display
	/// count of 6.
	/// </summary>
	private int m_Instantiated;

	// The objects a list prefab holds: a canvas, a 300 x 400 mask that takes the drags, the
	// functionalities, a scrollbar, and the list with its inspector values. The list's Awake
	// initialises them all.
	private void BuildList(VirtualScrollListEnum.EFillDirection aFill, int aItemCount)
	{
		// The reset comes first so that earlier objects and errors do not reach this list.
		StandInEngine.Reset();
		bool vertical = aFill == VirtualScrollListEnum.EFillDirection.TopToBottom;
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);

		GameObject mask = new GameObject("Mask", typeof(RectTransform));
		((RectTransform)mask.transform).sizeDelta = new Vector2(300f, 400f);
		mask.transform.SetParent(canvas.transform);
		m_DragInput = mask.AddComponent<VirtualScrollDragInput>();

		GameObject functionalities = new GameObject("Functionalities");
		functionalities.transform.SetParent(canvas.transform);
		// Only TopToBottom counts as vertical. Every other fill direction gets the horizontal list
		// and scroller.
		if (vertical)
			functionalities.AddComponent<VirtualScrollListVertical>();
		else
			functionalities.AddComponent<VirtualScrollListHorizontal>();
		functionalities.AddComponent<ScrollListViewport>();
		functionalities.AddComponent<VirtualScrollListItemContainer>();
		if (vertical)
			functionalities.AddComponent<VirtualScrollerControllerVertical>();
		else
			functionalities.AddComponent<VirtualScrollerControllerHorizontal>();

		GameObject scrollbar = new GameObject("Scrollbar", typeof(Scrollbar), typeof(VirtualScrollbarVertical));
		scrollbar.transform.SetParent(canvas.transform);

		GameObject list = new GameObject("List");
		list.transform.SetParent(canvas.transform);
		m_Config = list.AddComponent<VirtualScrollListConfig>();
		m_Config.m_CanvasTransform = (RectTransform)canvas.transform;
		m_Config.m_Mask = mask;
		m_Config.m_FunctionalitiesContainer = functionalities;
		m_Config.m_FillDirection = aFill;
		// At most six item objects exist at once, and scrolling recycles them.
		m_Config.m_MaxDisplayCount = 6;
		m_Config.m_Scrollbar = scrollbar;
		// The scrollbar is only used by vertical lists.
		m_Config.m_UseScrollbar = vertical;
		m_List = list.AddComponent<VirtualScrollList>();
		// The handler is subscribed before any item is added, so every instantiation is counted.
		m_List.RendererInstanciated += go => m_Instantiated++;

		// The preload is given two frames before the items are added, then three frames to lay
		// them out.
		m_List.PreloadRData(new List<RData> { ItemRData });
		StandInEngine.RunFrames(2);
		for (int i = 0; i < aItemCount; i++)
			m_List.AddItem(new VirtualScrollEntry(ItemRData, "item " + i));
		StandInEngine.RunFrames(3);
	}

	private Vector3 ContainerPosition
	{
		get { return m_Config.ItemContainer<IVirtualScrollListItemContainer>().LocalPosition; }
	}

	private DefaultDragBehaviour Drag
	{
		get { return m_List.GetBehaviour<DefaultDragBehaviour>(); }
	}

	/// <summary>
	/// One drag frame is stepped before release so a release speed exists. RunUntil waits for the
	/// momentum to end, then 60 more frames let any return to an edge finish. On a vertical list
	/// the x delta of 7 is ignored.
	/// </summary>
	private void Throw(float aDeltaY)
	{
		m_DragInput.OnBeginDrag(new PointerEventData());
		m_DragInput.OnDrag(new PointerEventData { delta = new Vector2(7f, aDeltaY) });
		StandInEngine.Step();
		m_DragInput.OnEndDrag(new PointerEventData());
		Assert.True(StandInEngine.RunUntil(() => !Drag.IsMoving, 300));
		StandInEngine.RunFrames(60);
	}

	[Fact]
	public void VerticalListShowsWhatFitsScrollsToAnItemAndRecyclesTheRest()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.TopToBottom, 20);

		// Content top at the viewport top (y 200); the six-item window holds the four visible items.
		Assert.Equal(200f, ContainerPosition.y, 3);
		for (int i = 0; i < 20; i++)
			Assert.Equal(i < 6, m_List.GetItemAt(i).Target != null);
		// Item 0's centre is half an item below the top, 200 − 50 = 150.
		Assert.Equal(150f, m_List.GetItemAt(0).Target.transform.position.y, 3);
		Assert.Equal(6, m_Instantiated);

		// ScrollTo animates: the container has not moved right after the call and arrives within
		// 60 frames.
		m_List.ScrollTo(15);
		Assert.Equal(200f, ContainerPosition.y, 3);
		StandInEngine.RunFrames(60);

		IVirtualScrollItemInfo item = m_List.GetItemAt(15);
		// Item i sits at y − 50 − 100·i, so 1550 − 50 − 1500 puts item 15's centre at 0, the
		// viewport centre.
		Assert.Equal(1550f, ContainerPosition.y, 3);
		Assert.Equal(0f, item.Target.transform.position.y, 3);
		Assert.Same(item, m_List.ItemCloserToPosition(ContainerPosition));
		// The six-object window now covers items 12 to 17. Item 0 has lost its object, and still
		// only six were made.
		Assert.Equal(new[] { 12, 17 }, new[] { m_List.BeginIndex, m_List.EndIndex - 1 });
		Assert.Null(m_List.GetItemAt(0).Target);
		Assert.Equal(6, m_Instantiated);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void DragMovesTheListThrowSlowsAsConfiguredAndScrollbarFollows()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.TopToBottom, 20);
		// The high decay stops the throw within a few frames.
		Drag.m_MomentumDecay = 9000f;

		m_DragInput.OnBeginDrag(new PointerEventData());
		m_DragInput.OnDrag(new PointerEventData { delta = new Vector2(7f, 90f) });
		// A drag moves the container at once by the y delta, 200 + 90 = 290.
		Assert.Equal(new Vector3(0f, 290f, 0f), ContainerPosition);
		StandInEngine.Step();
		m_DragInput.OnEndDrag(new PointerEventData());
		Assert.True(Drag.IsMoving);
		Assert.True(StandInEngine.RunUntil(() => !Drag.IsMoving, 300));

		// Released at 90 units a frame (2700 a second), the throw goes 2700² / (4 × 9000) further.
		Assert.Equal(492.5f, ContainerPosition.y, 2);
		Scrollbar scrollbar = m_Config.m_Scrollbar.GetComponent<Scrollbar>();
		// The value is the position over the scroll range, 292.5 / 1600 ≈ 0.183. The size is the
		// visible share, 400 / 2000 = 0.2.
		Assert.Equal((492.5f - 200f) / (2000f - 400f), scrollbar.value, 4);
		Assert.Equal(0.2f, scrollbar.size, 4);
		// Once it has stopped, the list does not drift.
		StandInEngine.RunFrames(30);
		Assert.Equal(492.5f, ContainerPosition.y, 2);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ListDraggedOrThrownPastAnEndComesBackToIt()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.TopToBottom, 20);

		// A throw past the top comes back to 200 and leaves the anchor at Top. A throw past the
		// bottom comes back to 1800 with the scrollbar at 1.
		Throw(-150f);
		Assert.Equal(200f, ContainerPosition.y, 2);
		Assert.Equal(VirtualScrollListEnum.EScrollTo.Top, m_Config.Scroller<IVirtualScrollerController>().CurrentScrollAnchor);

		Throw(1500f);
		Assert.Equal(1800f, ContainerPosition.y, 2);
		Assert.Equal(1f, m_Config.m_Scrollbar.GetComponent<Scrollbar>().value, 4);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void DraggingTheScrollbarHandleScrollsTheList()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.TopToBottom, 20);
		Scrollbar scrollbar = m_Config.m_Scrollbar.GetComponent<Scrollbar>();
		VirtualScrollbarVertical handle = m_Config.m_Scrollbar.GetComponent<VirtualScrollbarVertical>();

		handle.OnBeginDrag(new PointerEventData());
		// The value is set between begin and drag, as a moving handle would set it: 200 + 0.75 ×
		// 1600 = 1400.
		scrollbar.value = 0.75f;
		handle.OnDrag(new PointerEventData());
		StandInEngine.RunFrames(2);
		Assert.Equal(200f + 0.75f * 1600f, ContainerPosition.y, 2);
		handle.OnEndDrag(new PointerEventData());
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void ShortListStaysAtItsStart()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.TopToBottom, 3);

		// Three items, 300 tall, fit in the 400 mask, so the scrollbar is hidden and a throw
		// leaves the list at its start.
		Assert.False(m_Config.m_Scrollbar.activeSelf);
		Throw(120f);
		Assert.Equal(200f, ContainerPosition.y, 2);
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void HorizontalListScrollsToAnItemAtOnceAndDragsAlongX()
	{
		BuildList(VirtualScrollListEnum.EFillDirection.LeftToRight, 20);
		// The horizontal start is minus half the mask width. ScrollTo jumps at once to −(half an
		// item + 5 items) = −1540.
		Assert.Equal(-150f, ContainerPosition.x, 3);

		m_List.ScrollTo(5);
		Assert.Equal(-(140f + 5 * 280f), ContainerPosition.x, 3);

		m_DragInput.OnBeginDrag(new PointerEventData());
		m_DragInput.OnDrag(new PointerEventData { delta = new Vector2(-30f, 50f) });
		// A drag adds the x delta, −1540 − 30 = −1570, and ignores y.
		Assert.Equal(new Vector3(-1570f, 0f, 0f), ContainerPosition);
		Assert.Empty(StandInEngine.Errors);
	}
}
