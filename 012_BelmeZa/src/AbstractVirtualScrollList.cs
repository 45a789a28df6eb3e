/*
 * Keeps a full list of item infos but gives visual objects only to the items inside a window of
 * indexes around a center index, reusing instantiated objects through a pool keyed by RData.
 * Adding or removing an entry changes m_ItemList, resizes the window in VirtualScrollIndex,
 * repositions items through abstract methods that derived classes implement, and recomputes the
 * container bounds. Update checks the index flag; when it is set, items inside the window are
 * queued for loading and those outside are unloaded and pooled. A looping coroutine started by
 * Init drains that queue by starting UnPoolObject per item. Init must run first because it creates
 * every collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Maintains Adds and Removes <see cref="IVirtualScrollItemInfo"/> according to scroller needs.
    /// </summary>
    public abstract partial class AbstractVirtualScrollList<T> : UnityBehaviour, IVirtualScrollListController
        where T : IVirtualScrollItemInfo, new()
    {
        /// <summary>
        /// Name of the GameObject that Init creates and deactivates to parent pooled item targets.
        /// </summary>
        protected const string POOL_GAMEOBJECT_NAME = "Pool";

        #region Events

        /// <summary>
        /// Called when the <see cref="IVirtualScrollList"/> is ready to use.
        /// </summary>
        public event Action<IVirtualScrollList> Ready;

        /// <summary>
        /// Called when an item is unpooled and displayed.
        /// </summary>
        public event Action<IVirtualScrollItemInfo> ItemUnpooled;

        /// <summary>
        /// Called when an item is pooled and no longer diplayed.
        /// </summary>
        public event Action<IVirtualScrollItemInfo> ItemPooled;

        /// <summary>
        /// Called once an item's RData is loaded and instantiated once.
        /// </summary>
        public event Action<GameObject> RendererInstanciated;

        /// <summary>
        /// Called when the middle of the list change.
        /// </summary>
        public event Action<int, int> OnCenterIndexChanged;

        #endregion

        /// <summary>
        /// Returns true here; derived classes can override it.
        /// </summary>
        public virtual bool IsReady => true;

        /// <summary>
        /// Changed only by AddItemAt and RemoveItemAt. AddItem uses it as the append index,
        /// AddItem_Internal uses it as the upper clamp, and Count returns it instead of
        /// m_ItemList.Count.
        /// </summary>
        protected int m_ChildCount;
        /// <summary>
        /// Set by Init and used to resolve the container, scroller, behaviour and viewport, and to
        /// read the fill direction and the max display count.
        /// </summary>
        protected IVirtualScrollListConfig m_Config;

        /// <summary>
        /// Items currently displayed (loaded and willing to be loaded).
        /// </summary>
        protected List<IVirtualScrollItemInfo> m_DisplayList;

        /// <summary>
        /// Receives AddChild and RemoveChild as items load and unload, and stores the max bounds.
        /// Its PositionChanged event is wired to UpdateReferenceIndexes.
        /// </summary>
        protected IVirtualScrollListItemContainer m_ItemContainer;

        /// <summary>
        /// It will probably be faster to use an array instead of List, but it woulhd neihter be as flexible nor easy to use...
        /// If anyone can convince me that an array would be better in some way (except memory), I'll surelly switch.
        /// </summary>
        protected List<IVirtualScrollItemInfo> m_ItemList;

        /// <summary>
        /// Holds items already marked Loading until LoadItemCoroutine starts their UnPoolObject.
        /// UnloadItem removes items from this queue, so an item that leaves the window before that
        /// point is never started.
        /// </summary>
        protected List<IVirtualScrollItemInfo> m_LoadQueue;

        /// <summary>
        /// Used to correctly preload the RData in an async manner.
        /// </summary>
        protected Dictionary<string, List<PendingLoadInfo>> m_PendingSizeLoading;

        /// <summary>
        /// Created inactive under the mask transform, so targets parented here by PoolObject are
        /// not shown.
        /// </summary>
        protected GameObject m_PoolContainer;

        /// <summary>
        /// Transform Object used to avoid having to Instanciate object for each new or removed item.
        /// </summary>
        protected Dictionary<RData, List<IVirtualScrollItem>> m_PooledTransform;

        /// <summary>
        /// Used by Refresh to scroll back to the edge the scroller was anchored on before an add,
        /// remove or resize.
        /// </summary>
        protected IScrollBehaviour m_ScrollBehaviour;

        /// <summary>
        /// Only CurrentScrollAnchor is read here, and it is read before any repositioning takes
        /// place.
        /// </summary>
        protected IVirtualScrollerController m_Scroller;

        /// <summary>
        /// Tracks the window of indexes that should hold visual targets.
        /// </summary>
        protected VirtualScrollIndex m_ScrollIndex;

        /// <summary>
        /// Prefab size for each RData. AddSizeReference fills it once per RData, and
        /// AddItem_Internal reads it to initialize entries at once.
        /// </summary>
        protected Dictionary<RData, Vector2> m_SizeByRData;
        protected IScrollListViewport m_Viewport;

        #region MB Function

        /// <summary>
        /// StopAllCoroutines also ends the endless LoadItemCoroutine and any UnPoolObject or size
        /// loads still in flight.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
        }

        #endregion

        #region Public & Protected Function
        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();

            // Moving the container recomputes the reference indexes, which drive the window.
            m_ItemContainer.PositionChanged += UpdateReferenceIndexes;

            m_ItemList = new List<IVirtualScrollItemInfo>();
            m_DisplayList = new List<IVirtualScrollItemInfo>();
            m_LoadQueue = new List<IVirtualScrollItemInfo>();

            m_SizeByRData = new Dictionary<RData, Vector2>();
            m_PendingSizeLoading = new Dictionary<string, List<PendingLoadInfo>>();
            m_PooledTransform = new Dictionary<RData, List<IVirtualScrollItem>>();
            m_PoolContainer = new GameObject(POOL_GAMEOBJECT_NAME);
            m_PoolContainer.transform.SetParent(m_Config.MaskTransform);
            m_PoolContainer.SetActive(false);

            // The window never holds more than MaxDisplayCount items.
            m_ScrollIndex = new VirtualScrollIndex(m_Config.MaxDisplayCount);

            // Starts the queue-draining loop. It runs until the component is destroyed.
            StartCoroutine(LoadItemCoroutine());
        }

        public Coroutine PreloadRData(List<RData> aAvailableRData)
        {
            // The sizes are loaded one RData at a time. The caller can yield on the returned
            // coroutine so that later adds find their sizes cached and skip the pending path.
            return this.StartCoroutineAdvanced(GenerateSizeByRDataDict(aAvailableRData));
        }

        /// <summary>
        /// Adds an item at the end of the item list.
        /// </summary>
        public virtual void AddItem(IVirtualScrollEntry aModel)
        {
            // Because AddItem_Internal clamps the index to m_ChildCount, this index always
            // appends.
            AddItemAt(aModel, m_ChildCount);
        }

        /// <summary>
        /// Inserts an item at the given index.
        /// </summary>
        public virtual void AddItemAt(IVirtualScrollEntry aModel, int aIndex)
        {
            AddItem_Internal(aModel, aIndex);
            // The count is raised after the insert, because AddItem_Internal clamps the index to
            // the count before the new item is added.
            m_ChildCount++;
        }

        /// <summary>
        /// Removes the first item holding the given entry from the item list.
        /// </summary>
        public virtual void RemoveItem(IVirtualScrollEntry aEntry)
        {
            // The == on interface references compares identity, so only the first item holding
            // that exact entry is removed.
            var index = -1;
            for (var i = 0; i < m_ItemList.Count; i++)
            {
                if (m_ItemList[i].Entry == aEntry)
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                RemoveItemAt(index);
            }
        }

        /// <summary>
        /// Removes the item at the given index from the item list.
        /// </summary>
        public virtual void RemoveItemAt(int aIndex)
        {
            m_ChildCount--;
            // Clamps a too-large index to the last element: with 5 items, index 9 becomes 4.
            aIndex = Mathf.Min(m_ItemList.Count - 1, aIndex);
            if (m_ItemList.Count == 0)
            {
                return;
            }

            var item = m_ItemList[aIndex];
            // Unsubscribed so that a later size change on the removed item no longer triggers a
            // resize refresh of this list.
            item.SizeChanged -= ItemOnSizeChanged;
            m_ItemList.RemoveAt(aIndex);
            // When the removed item was at Mid, repositioning starts one before it. For example,
            // with Mid 4, removing index 4 gives a start of 3, which is below Mid, so only
            // RepositionBeforeCenter runs.
            RefreshAfterAddOrRemove(aIndex == m_ScrollIndex.Mid
                ? aIndex - 1
                : aIndex, true);
            // The item is unloaded after the list is refreshed. This takes it out of the
            // container, the display list and the load queue, and returns its target to the pool.
            UnloadItem(item);
        }

        /// <summary>
        /// Scrolls to the item using the model.
        /// </summary>
        public virtual void ScrollTo(IVirtualScrollEntry aModel)
        {
            ScrollToObject(aModel.Data);
        }

        /// <summary>
        /// Scrolls to the item using the model.
        /// </summary>
        public virtual void ScrollToObject(object aObject)
        {
            // Matches by reference on Data and scrolls to the first match. Nothing happens if no
            // item matches.
            for (var i = 0; i < m_ItemList.Count; i++)
            {
                if (m_ItemList[i].Data == aObject)
                {
                    ScrollTo(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the <see cref="IVirtualScrollItemInfo"/> instance on the item at the given absolute position.
        /// </summary>
        public virtual IVirtualScrollItemInfo ItemCloserToPosition(Vector2 aPosition)
        {
            // Null until Init has created the list.
            if (m_ItemList == null)
            {
                return null;
            }

            IVirtualScrollItemInfo closest = null;
            var min = float.MaxValue;
            foreach (var item in m_ItemList)
            {
                // Measures from the negated item position, so aPosition is taken in the opposite
                // sign of the stored item positions. The comparison is strict, so on equal
                // distances the earliest item wins. An empty list returns null.
                var dist = Vector2.Distance(-item.Position, aPosition);
                if (dist < min)
                {
                    min = dist;
                    closest = item;
                }
            }

            return closest;
        }

        /// <summary>
        /// Uses the container's max width and height, which UpdateMaxBounds keeps current.
        /// </summary>
        public virtual Vector2 VirtualSize => new Vector2(m_ItemContainer.MaxWidth, m_ItemContainer.MaxHeight);

        /// <summary>
        /// Returns the <see cref="IVirtualScrollItemInfo"/> instance at the given index.
        /// </summary>
        public IVirtualScrollItemInfo GetItemAt(int aIndex)
        {
            // Returns null for a negative or too-large index, or before Init, instead of throwing.
            if (aIndex < 0 || m_ItemList == null || aIndex >= m_ItemList.Count)
            {
                return null;
            }

            return m_ItemList[aIndex];
        }

        public T1 GetBehaviour<T1>() where T1 : class, IVirtualScrollListComponent
        {
            return m_Config.GetBehaviour<T1>();
        }

        #endregion

        #region Private & Protected Functions

        protected virtual void Update()
        {
            // The flag is set only by SetMaxEnd or SetMid when the window changes, so most frames
            // do nothing here.
            if (m_ScrollIndex.NeedUpdate)
            {
                UpdateVirtualIndexes();
            }
        }

        protected virtual IEnumerator LoadItemCoroutine()
        {
            while (true)
            {
                // Yields a frame only when the queue is empty. A full queue is drained in the same
                // frame, and the next pass then yields.
                if (m_LoadQueue.Count == 0)
                {
                    yield return null;
                }

                // Walks backwards so RemoveAt keeps the remaining indexes valid. As a result,
                // items queued last start first.
                for (var i = m_LoadQueue.Count - 1; i >= 0; i--)
                {
                    StartCoroutine(UnPoolObject(m_LoadQueue[i]));
                    m_LoadQueue.RemoveAt(i);
                }
            }
        }

        protected virtual IEnumerator GenerateSizeByRDataDict(List<RData> aAvailableRData)
        {
            // Each RData finishes loading before the next one starts.
            foreach (var rData in aAvailableRData)
            {
                yield return this.StartCoroutineAdvanced(AddSizeReference(rData));
            }
        }

        protected virtual IEnumerator AddSizeReference(RData aRData)
        {
            if (aRData == null)
            {
                throw new NullReferenceException($"VirtualScrollList::AddSizeReference -- RData is null");
            }

            // An RData whose size is already cached is skipped, and no load is made.
            if (!m_SizeByRData.ContainsKey(aRData))
            {
                yield return aRData.Load();

                // The loaded target must be a GameObject. Otherwise the RData is released before
                // the exception is thrown.
                if (!(aRData.target is GameObject))
                {
                    aRData.Dispose();
                    throw new NullReferenceException(
                        $"VirtualScrollList::AddSizeReference -- Fail to load {aRData}\rTarget is null or not a GameObject.");
                }

                var vsi = ((GameObject) aRData.target).GetComponent(typeof(IVirtualScrollItem)) as IVirtualScrollItem;
                if (vsi == null)
                {
                    aRData.Dispose();
                    throw new MissingComponentException(
                        $"VirtualScrollList::AddSizeReference -- Missing {typeof(IVirtualScrollItem).Name} on {aRData} root");
                }

                // The size comes from the prefab's own IVirtualScrollItem, read without
                // instantiating it.
                var size = vsi.Size;

                m_SizeByRData.Add(aRData, size);
                // Only the size is needed, so the RData is released here. UnPoolObject loads it
                // again when an instance is actually needed.
                aRData.Dispose();

                // Resolves the entries that AddItem_Internal parked under this GUID. Each one gets
                // UpdateSize with the size looked up through its model's RData.
                if (m_PendingSizeLoading.ContainsKey(aRData.GUID))
                {
                    for (var i = 0; i < m_PendingSizeLoading[aRData.GUID].Count; i++)
                    {
                        var pending = m_PendingSizeLoading[aRData.GUID][i];
                        pending.m_Entry.UpdateSize(m_SizeByRData[pending.m_Model.RData]);
                    }

                    m_PendingSizeLoading[aRData.GUID].Clear();
                    // The entry is dropped because later adds of this RData now find the size
                    // cached.
                    m_PendingSizeLoading.Remove(aRData.GUID);
                }
            }
        }

        protected virtual void AddItem_Internal(IVirtualScrollEntry aModel, int aIndex)
        {
            // Clamps to 0..m_ChildCount: with 3 items, index 7 becomes 3 and -2 becomes 0.
            aIndex = Mathf.Max(0, Mathf.Min(aIndex, m_ChildCount));
            var entry = new T();

            // With a cached size the entry is initialized complete. Otherwise it starts without a
            // size and is updated later by AddSizeReference.
            if (m_SizeByRData.ContainsKey(aModel.RData))
            {
                entry.Init(m_SizeByRData[aModel.RData], aModel, aIndex);
            }
            else
            {
                entry.Init(aModel, aIndex);

                // Only the first entry registered for a GUID starts a load. Later entries just
                // join the pending list.
                var isLoading = m_PendingSizeLoading.ContainsKey(aModel.RData.GUID);
                if (!isLoading)
                {
                    m_PendingSizeLoading.Add(aModel.RData.GUID, new List<PendingLoadInfo>());
                }

                var lInfo = new PendingLoadInfo
                {
                    m_Model = aModel,
                    m_Entry = entry
                };

                m_PendingSizeLoading[aModel.RData.GUID].Add(lInfo);

                if (!isLoading)
                {
                    this.StartCoroutineAdvanced(AddSizeReference(aModel.RData));
                }
            }

            // A later UpdateSize or other size change reports the item's index to
            // ItemOnSizeChanged, which repositions the list from that index.
            entry.SizeChanged += ItemOnSizeChanged;
            AddItemAt_Internal(entry, aIndex);
        }

        protected virtual void AddItemAt_Internal(IVirtualScrollItemInfo aItem, int aIndex)
        {
            m_ItemList.Insert(aIndex, aItem);
            // The insert index is where repositioning starts.
            RefreshAfterAddOrRemove(aIndex, false);
        }


        protected virtual void RefreshAfterAddOrRemove(int aIndex, bool aIsRemove)
        {
            // The window must know the new item count before the anchor is read and items are
            // repositioned.
            m_ScrollIndex.SetMaxEnd(m_ItemList.Count);
            // The anchor is read before repositioning, because moving items can change which edge
            // the scroller reports.
            var previousAnchor = m_Scroller.CurrentScrollAnchor;
            RepositionAfterAddOrRemove(aIndex, aIsRemove);
            Refresh(previousAnchor);
        }

        protected virtual void RefreshAfterItemResize(int aIndex)
        {
            // Same order as RefreshAfterAddOrRemove: update the count, capture the anchor,
            // reposition, then refresh.
            m_ScrollIndex.SetMaxEnd(m_ItemList.Count);
            var previousAnchor = m_Scroller.CurrentScrollAnchor;
            RepositionAfterSizeUpdate(aIndex);
            Refresh(previousAnchor);
        }


        protected virtual void Refresh(VirtualScrollListEnum.EScrollTo aPreviousScrollerPosition)
        {
            // The eight pairs reduce to a vertical anchor (Top or Bottom) with a vertical fill, or
            // a horizontal anchor (Left or Right) with a horizontal fill. For example, a Top
            // anchor with LeftToRight fill does not scroll, while Bottom with TopToBottom scrolls
            // back to Bottom so the list stays pinned after its content changes.
            if (aPreviousScrollerPosition != VirtualScrollListEnum.EScrollTo.Custom
                && ((aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top
                        && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom &&
                        m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left &&
                        m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right &&
                        m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom
                        && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top
                        && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right
                        && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight)
                    || (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left
                        && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft)))
            {
                m_ScrollBehaviour.ScrollTo(true, aPreviousScrollerPosition);
            }

            // Returns early when the count did not change since the caller already set it.
            // UpdateReferenceIndexes then recomputes the window from the new layout.
            m_ScrollIndex.SetMaxEnd(m_ItemList.Count);
            UpdateReferenceIndexes();
        }

        /// <summary>
        /// Called on every container PositionChanged and at the end of every Refresh.
        /// </summary>
        protected abstract void UpdateReferenceIndexes();
        /// <summary>
        /// Called for a list that holds exactly one item after an add or remove, and for any resize
        /// that starts at index 0.
        /// </summary>
        protected abstract void PositionFirstItem();
        /// <summary>
        /// Both reposition methods call this when the start index is before Mid, and also when it
        /// equals Mid.
        /// </summary>
        protected abstract void RepositionBeforeCenter();
        /// <summary>
        /// Called when the start index is after Mid, and also when it equals Mid.
        /// </summary>
        protected abstract void RepositionAfterCenter();

        protected virtual void RepositionAfterAddOrRemove(int aRepositionStartIndex, bool aIsRemove)
        {
            if (aRepositionStartIndex < m_ItemList.Count)
            {
                // A list that now holds a single item is laid out from scratch.
                if (aRepositionStartIndex == 0 && m_ItemList.Count == 1)
                {
                    PositionFirstItem();
                }
                else if (aRepositionStartIndex == m_ScrollIndex.Mid && !aIsRemove)
                {
                    m_ItemList[aRepositionStartIndex].Index = aRepositionStartIndex;
                    var index = Mathf.Min(m_ScrollIndex.Mid + 1, m_ItemList.Count - 1);
                    m_ItemList[aRepositionStartIndex].SetPosition(m_ItemList[index].Position.x,
                        m_ItemList[index].Position.y);
                }

                if (aRepositionStartIndex < m_ScrollIndex.Mid)
                {
                    RepositionBeforeCenter();
                }
                else if (aRepositionStartIndex > m_ScrollIndex.Mid)
                {
                    RepositionAfterCenter();
                }
                else
                {
                    RepositionBeforeCenter();
                    RepositionAfterCenter();
                }

                // An insert or remove shifts every following index, so all items are renumbered in
                // a single O(n) pass.
                for (var i = 0; i < m_ItemList.Count; i++)
                {
                    m_ItemList[i].Index = i;
                }
            }

            // UpdateMaxBounds reads the first and last items, so it needs at least one item.
            if (m_ItemList.Count > 0)
            {
                UpdateMaxBounds();
            }

            // Runs even for an empty list, so the container can resize after its last item is
            // removed.
            m_ItemContainer.InvalidateSize();
        }

        /// <summary>
        /// Unlike RepositionAfterAddOrRemove, this calls PositionFirstItem whenever the start index
        /// is 0, whatever the count, and has no special case at Mid.
        /// </summary>
        protected virtual void RepositionAfterSizeUpdate(int aRepositionStartIndex)
        {
            if (aRepositionStartIndex < m_ItemList.Count)
            {
                if (aRepositionStartIndex == 0)
                {
                    PositionFirstItem();
                }

                if (aRepositionStartIndex < m_ScrollIndex.Mid)
                {
                    RepositionBeforeCenter();
                }
                else if (aRepositionStartIndex > m_ScrollIndex.Mid)
                {
                    RepositionAfterCenter();
                }
                else
                {
                    RepositionBeforeCenter();
                    RepositionAfterCenter();
                }

                for (var i = 0; i < m_ItemList.Count; i++)
                {
                    m_ItemList[i].Index = i;
                }
            }

            if (m_ItemList.Count > 0)
            {
                UpdateMaxBounds();
            }

            m_ItemContainer.InvalidateSize();
        }

        protected virtual void UpdateMaxBounds()
        {
            // Requires a non-empty list. The first and last items bound the content.
            var topLeft = m_ItemList[0];
            var bottomRight = m_ItemList[m_ItemList.Count - 1];

            switch (m_Config.FillDirection)
            {
                // Forward fills take top and left from the first item and bottom and right from
                // the last item. Reversed fills swap them, because the first item sits at the
                // bottom or right.
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    m_ItemContainer.SetMaxBounds(topLeft.Top, bottomRight.Bottom, topLeft.Left, bottomRight.Right);
                    break;
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    m_ItemContainer.SetMaxBounds(bottomRight.Top, topLeft.Bottom, bottomRight.Left, topLeft.Right);
                    break;
            }
        }

        protected virtual IEnumerator UnPoolObject(IVirtualScrollItemInfo aObject)
        {
            // Creates the pool list for this RData on first use, so the lookups below never miss.
            if (!m_PooledTransform.ContainsKey(aObject.Entry.RData))
            {
                m_PooledTransform.Add(aObject.Entry.RData, new List<IVirtualScrollItem>());
            }

            IVirtualScrollItem vsi;
            // When no pooled instance exists, the RData is loaded and instantiated. Otherwise a
            // pooled instance is reused.
            if (m_PooledTransform[aObject.Entry.RData].Count <= 0)
            {
                yield return aObject.Entry.RData.Load();
                // While the load yields, the item may have left the window or been removed. If its
                // state is no longer Loading, it is unloaded and no instance is created.
                if (aObject.State != VirtualScrollListEnum.EScrollItemInfoState.Loading)
                {
                    UnloadItem(aObject);
                    yield break;
                }

                var go = Instantiate(aObject.Entry.RData.target) as GameObject;
                if (go == null)
                {
                    aObject.Entry.RData.Dispose();
                    UnloadItem(aObject);
                    throw new NullReferenceException($"Failed to instanciate Scroll item[{aObject.Entry.RData}] ");
                }

                vsi = go.GetComponent(typeof(IVirtualScrollItem)) as IVirtualScrollItem;
                if (vsi == null)
                {
                    UnloadItem(aObject);
                    throw new MissingComponentException(
                        $"Scroll item[{go.name}] doesn't have componenet extending {typeof(IVirtualScrollItem).Name} at it's root.");
                }

                // Raised only for new instances, never for reused pooled instances.
                if (RendererInstanciated != null)
                {
                    RendererInstanciated(go);
                }

                // The RData is released once the instance exists, matching the release in
                // AddSizeReference.
                aObject.Entry.RData.Dispose();
            }
            else
            {
                // Takes the oldest pooled instance for this RData.
                vsi = m_PooledTransform[aObject.Entry.RData][0];
                m_PooledTransform[aObject.Entry.RData].RemoveAt(0);
            }


            // A Hidden state means the item was unloaded after it was queued. In that case it is
            // unloaded again instead of receiving the instance.
            if (aObject.State != VirtualScrollListEnum.EScrollItemInfoState.Hidden)
            {
                if (ItemUnpooled != null) 
                {
                    // Raised before SetTarget, so listeners see the item before it holds its
                    // target.
                    ItemUnpooled(aObject);
                }
                aObject.SetTarget(vsi);
                aObject.State = VirtualScrollListEnum.EScrollItemInfoState.Displayed;
            }
            else
            {
                UnloadItem(aObject);
            }
        }

        protected virtual void PoolObject(IVirtualScrollItemInfo aObject)
        {
            // A Loading item that has no target yet only needs its state reset to Hidden. This
            // keeps LoadItem able to queue it again.
            if (aObject.Target == null)
            {
                aObject.State = VirtualScrollListEnum.EScrollItemInfoState.Hidden;
                return;
            }

            if (!m_PooledTransform.ContainsKey(aObject.Entry.RData))
            {
                m_PooledTransform.Add(aObject.Entry.RData, new List<IVirtualScrollItem>());
            }

            aObject.Target.Pool();
            aObject.State = VirtualScrollListEnum.EScrollItemInfoState.Hidden;
            // Pooled by RData, so UnPoolObject reuses only an instance made from the same prefab.
            m_PooledTransform[aObject.Entry.RData].Add(aObject.Target);

            aObject.Target.SetParent(m_PoolContainer.transform);

            // Raised before the target is cleared, so listeners can still reach the pooled
            // instance through the item.
            if (ItemPooled != null)
            {
                ItemPooled(aObject);
            }

            aObject.SetTarget(null);
        }

        protected virtual void UpdateVirtualIndexes()
        {
            // Must run before Updated, because Updated copies Mid into PreviousMid and
            // MidIndexChanged would then report false.
            if (OnCenterIndexChanged != null && m_ScrollIndex.MidIndexChanged)
            {
                OnCenterIndexChanged(m_ScrollIndex.PreviousMid, m_ScrollIndex.Mid);
            }

            m_ScrollIndex.Updated();

            // End is exclusive. LoadItem ignores items that are not Hidden, so items already in
            // the window are not queued twice.
            for (var i = m_ScrollIndex.Begin; i < m_ScrollIndex.End; i++)
            {
                LoadItem(m_ItemList[i]);
            }

            // Walks backwards because UnloadItem removes entries from m_DisplayList during the
            // loop.
            for (var i = m_DisplayList.Count - 1; i >= 0; i--)
            {
                if (!m_ScrollIndex.Contains(m_DisplayList[i].Index))
                {
                    UnloadItem(m_DisplayList[i]);
                }
            }
        }

        protected virtual void LoadItem(IVirtualScrollItemInfo aItem)
        {
            // Only Hidden items are queued. Loading and Displayed items are left as they are.
            if (aItem.State != VirtualScrollListEnum.EScrollItemInfoState.Hidden)
            {
                return;
            }

            // The item joins the container and the display list before it has a target.
            // LoadItemCoroutine gives it one later through UnPoolObject.
            m_ItemContainer.AddChild(aItem);
            m_DisplayList.Add(aItem);

            aItem.State = VirtualScrollListEnum.EScrollItemInfoState.Loading;
            m_LoadQueue.Add(aItem);
        }

        protected virtual void UnloadItem(IVirtualScrollItemInfo aItem)
        {
            // The List.Remove calls do nothing when the item is absent, so this can run for items
            // in any state, including ones still loading.
            m_ItemContainer.RemoveChild(aItem);
            m_DisplayList.Remove(aItem);
            m_LoadQueue.Remove(aItem);
            PoolObject(aItem);
        }

        protected virtual void ItemOnSizeChanged(int aItemIndex)
        {
            // aItemIndex is where repositioning starts, so only the items around that index and
            // Mid are laid out again.
            RefreshAfterItemResize(aItemIndex);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The amount of items in the list.
        /// </summary>
        public virtual int Count => m_ChildCount;

        /// <summary>
        /// The index of the first item that is currently loaded.
        /// </summary>
        public virtual int BeginIndex => m_ScrollIndex.Begin;

        /// <summary>
        /// The center index of the window. It is -1 until SetMid is first called.
        /// </summary>
        public virtual int MidIndex => m_ScrollIndex.Mid;

        /// <summary>
        /// The index of the last item that is currently loaded.
        /// </summary>
        public virtual int EndIndex => m_ScrollIndex.End;

        #endregion

        #region Nested classes

        /// <summary>
        /// Pairs an entry that has no size yet with its model, until AddSizeReference loads that
        /// model's RData.
        /// </summary>
        protected class PendingLoadInfo
        {
            public IVirtualScrollEntry m_Model;
            public T m_Entry;
        }

        /// <summary>
        /// Window over item indexes: Begin is inclusive, End is exclusive, and the window spans at
        /// most MaxCount items, the smaller of the desired count and the item count. Every change
        /// sets NeedUpdate, and Updated clears it after recording the previous values.
        /// </summary>
        protected class VirtualScrollIndex
        {
            private readonly int m_MaxDesiredCount;
            private int m_MaxEnd;

            public VirtualScrollIndex(int aMaxDesiredCount)
            {
                m_MaxDesiredCount = aMaxDesiredCount;
                // Both start at -1, so the first SetMaxEnd(0) and the first SetMid(0) are still
                // treated as changes.
                m_MaxEnd = -1;
                Mid = -1;
            }

            /// <summary>
            /// Recorded by Updated. Of these, only PreviousMid is read, through MidIndexChanged and
            /// the center event.
            /// </summary>
            public int PreviousBegin { get; private set; }
            public int PreviousEnd { get; private set; }
            public int PreviousMid { get; private set; }

            public int Begin { get; private set; }
            public int End { get; private set; }
            public int Mid { get; private set; }

            public int MaxCount { get; private set; }
            public bool NeedUpdate { get; private set; }

            public bool MidIndexChanged => Mid != PreviousMid;

            public void Updated()
            {
                PreviousBegin = Begin;
                PreviousEnd = End;
                PreviousMid = Mid;

                NeedUpdate = false;
            }

            public void SetMaxEnd(int aMaxEnd)
            {
                // An unchanged count keeps the window as it is and does not set NeedUpdate.
                if (m_MaxEnd == aMaxEnd)
                {
                    return;
                }

                m_MaxEnd = aMaxEnd;
                // With 10 desired: 4 items give MaxCount 4 and End 4, so End reaches MaxEnd,
                // giving End 4 and Begin 0. With 30 items and Begin 12, End is 22. With 30 items
                // and Begin 25, End would be 35, so it clamps to End 30 and Begin 20.
                MaxCount = Mathf.Min(m_MaxEnd, m_MaxDesiredCount);
                End = MaxCount < m_MaxDesiredCount
                    ? MaxCount
                    : Begin + MaxCount;

                if (End >= m_MaxEnd)
                {
                    End = m_MaxEnd;
                    Begin = Mathf.Max(0, End - MaxCount);
                }

                NeedUpdate = true;
            }

            public void SetMid(int aValue)
            {
                var dif = aValue - Mid;
                if (dif == 0)
                {
                    return;
                }

                Mid = aValue;
                // Centers the window on Mid. With Mid 15 and MaxCount 10, Begin is 10 and End is
                // 20. With Mid 3, Begin is max(0, -2) = 0 and End is 10. When there are fewer
                // items than desired, the window covers all of them.
                Begin = MaxCount < m_MaxDesiredCount
                    ? 0
                    : Mathf.Max(0, Mathf.FloorToInt(Mid - MaxCount * 0.5f));
                End = MaxCount < m_MaxDesiredCount
                    ? MaxCount
                    : Begin + MaxCount;
                if (End >= m_MaxEnd)
                {
                    End = m_MaxEnd;
                    Begin = Mathf.Max(0, End - MaxCount);
                }

                NeedUpdate = true;
            }

            public bool Contains(int aIndex)
            {
                // The upper bound is the larger of End and the desired count. With End 4 and 10
                // desired, indexes up to 9 count as contained.
                return aIndex >= Begin && aIndex < Mathf.Max(End, m_MaxDesiredCount);
            }
        }

        #endregion
    }
}
