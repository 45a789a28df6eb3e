using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// 
    /// VirtualScrollList.cs, VirtualScrollList
    /// 
    /// Fuctionalities Manager
    /// 
    /// Entry Point
    /// </summary>
    public class VirtualScrollList : UnityBehaviour, IVirtualScrollList
    {
        #region Events

        /// <summary>
        /// Occurs when ready.
        /// </summary>
        public event Action<IVirtualScrollList> Ready;

        /// <summary>
        /// Occurs when item unpooled.
        /// </summary>
        public event Action<IVirtualScrollItemInfo> ItemUnpooled;

        /// <summary>
        /// Occurs when item pooled.
        /// </summary>
        public event Action<IVirtualScrollItemInfo> ItemPooled;

        /// <summary>
        /// Occurs when renderer instanciated.
        /// </summary>
        public event Action<GameObject> RendererInstanciated;

        /// <summary>
        /// Occurs when center index changed.
        /// </summary>
        public event Action<int, int> OnCenterIndexChanged;
        #endregion

        #region Fields

        /// <summary>
        /// Config
        /// </summary>
        private IVirtualScrollListConfig m_Config;

        #endregion

        #region Properties

        /// <summary>
        /// Is it ready ?
        /// </summary>
        public virtual bool IsReady { get; protected set; }

        /// <summary>
        /// Gets the scroll list.
        /// 
        /// Throws if not found
        /// </summary>
        /// <value>The scroll list.</value>
        protected virtual IVirtualScrollListController ScrollList
        {
            get
            {
                // Resolved on every access rather than stored, so a controller that is missing
                // after Awake still fails here with a clear message instead of a null dereference
                // further on.
                var lScrollList = m_Config.ScrollList<IVirtualScrollListController>();
                if (lScrollList == null)
                {
                    throw new NullReferenceException(string.Format(
                        "{0}::ScrollList getter -- Couldn't find IVirtualScrollListController. Check it is set on the functionalities GameObject and the GameObejct is linked in the config.",
                        GetType()));
                }
                return lScrollList;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 
        /// Preload function
        /// 
        /// Useful if you don't have async data streaming and all the data is available
        /// right now.
        /// </summary>
        /// <param name="aAvailableRData"></param>
        /// <returns></returns>
        public virtual Coroutine PreloadRData(System.Collections.Generic.List<RData> aAvailableRData)
        {
            // Delegates to the controller; the returned Coroutine lets callers yield until
            // preloading completes.
            return ScrollList.PreloadRData(aAvailableRData);
        }

        /// <summary>
        /// Gets the item at specific index.
        /// </summary>
        /// <returns>The item at.</returns>
        /// <param name="aIndex">Index.</param>
        public virtual IVirtualScrollItemInfo GetItemAt(int aIndex)
        {
            return ScrollList.GetItemAt(aIndex);
        }

        /// <summary>
        /// 
        /// Add item to the scroll list.
        /// 
        /// Throws if no data associated to the entry
        /// </summary>
        /// <param name="aModel">Model to display.</param>
        public virtual void AddItem(IVirtualScrollEntry aModel)
        {
            ScrollList.AddItem(aModel);
        }

        /// <summary>
        /// 
        /// Add item to the scroll list at specific index.
        /// 
        /// Throws if no data associated to the entry
        /// </summary>
        /// <param name="aModel">Model to display.</param>
        /// <param name="aIndex">Index where to insert the item.</param>
        public virtual void AddItemAt(IVirtualScrollEntry aModel, int aIndex)
        {
            ScrollList.AddItemAt(aModel, aIndex);
        }

        /// <summary>
        /// Remove item to the scroll list.
        /// </summary>
        /// <param name="aModel">Model to remove.</param>
        public virtual void RemoveItem(IVirtualScrollEntry aModel)
        {
            ScrollList.RemoveItem(aModel);
        }

        /// <summary>
        /// Remove item to the scroll list at specific index.
        /// </summary>
        /// <param name="aIndex">Index where to remove the item.</param>
        public virtual void RemoveItemAt(int aIndex)
        {
            ScrollList.RemoveItemAt(aIndex);
        }

        /// <summary>
        /// 
        /// Move the scroller to specified element.
        /// 
        /// If project have been setup with scrollbar the moving will be animated.
        /// Else the moving will be instant.
        /// </summary>
        /// <param name="aIndex">Index of the element.</param>
        public virtual void ScrollTo(int aIndex)
        {
            this.ScrollList.ScrollTo(aIndex);
        }

        /// <summary>
        /// 
        /// Move the scroller to specified element.
        /// 
        /// If project have been setup with scrollbar the moving will be animated.
        /// Else the moving will be instant.
        /// </summary>
        /// <param name="aModel">Model of the element.</param>
        public virtual void ScrollTo(IVirtualScrollEntry aModel)
        {
            this.ScrollList.ScrollTo(aModel);
        }

        /// <summary>
        /// 
        /// Move the scroller to the given position.
        /// 
        /// If project have been setup with scrollbar the moving will be animated.
        /// Else the moving will be instant.
        /// 
        /// No check on out of bounds
        /// </summary>
        /// <param name="aPosition">Position.</param>
        public virtual void ScrollTo(float aPosition)
        {
            this.ScrollList.ScrollTo(aPosition);
        }

        /// <summary>
        /// 
        /// Move the scroller to the associated position within scroll range.
        /// 
        /// If project have been setup with scrollbar the moving will be animated.
        /// Else the moving will be instant.
        /// 
        /// Percentage : 0 to 1
        /// </summary>
        /// <param name="aPercent">Position within scroll range.</param>
        public virtual void ScrollToPercent(float aPercent)
        {
            this.ScrollList.ScrollToPercent(aPercent);
        }

        /// <summary>
        /// 
        /// Move the scroller to specified element.
        /// 
        /// If project have been setup with scrollbar the moving will be animated.
        /// Else the moving will be instant.
        /// </summary>
        /// <param name="aObject">Model or Bindable.</param>
        public virtual void ScrollToObject(object aObject)
        {
            this.ScrollList.ScrollToObject(aObject);
        }

        /// <summary>
        /// Gets item closer to position
        /// </summary>
        /// <param name="aPosition">Position.</param>
        public IVirtualScrollItemInfo ItemCloserToPosition(Vector2 aPosition)
        {
            return this.ScrollList.ItemCloserToPosition(aPosition);
        }


        /// <summary>
        /// 
        /// Gets the size of the virtual.
        /// 
        /// Computed on the fly everytime because some items might change their size.
        /// </summary>
        /// <value>The size of the virtual.</value>
        public virtual Vector2 VirtualSize
        {
            get { return ScrollList.VirtualSize; }
        }

        /// <summary>
        /// Gets the count of element.
        /// </summary>
        /// <value>The count.</value>
        public virtual int Count { get { return ScrollList.Count; } }

        /// <summary>
        /// 
        /// Gets the begin index.
        /// 
        /// Index of the first displayed item
        /// </summary>
        /// <value>The begin index.</value>
        public virtual int BeginIndex { get { return ScrollList.BeginIndex; } }

        /// <summary>
        /// 
        /// Gets the index of the mid.
        /// 
        /// Index of the overlaping / first displayed /
        /// mid item
        /// </summary>
        /// <value>The index of the mid.</value>
        public virtual int MidIndex { get { return ScrollList.MidIndex; } }

        /// <summary>
        /// 
        /// Gets the end index.
        /// 
        /// Index of the last displayed item
        /// </summary>
        /// <value>The end index.</value>
        public virtual int EndIndex { get { return ScrollList.EndIndex; } }

        #endregion

        #region Unity

        /// <summary>
        /// Awake this instance.
        /// 
        /// Throw - if scroll list config not found
        /// Throw - if ScrollList not found
        /// Throw - if Viewport not found
        /// Throw - if ScrollItemContainer not found
        /// Throw - if Scroller not found
        /// </summary>
        protected virtual void Awake()
        {
            // Looked up through the interface type so that any component implementing the config
            // contract on this GameObject will do, not only the default config class.
            m_Config = GetComponent(typeof(IVirtualScrollListConfig)) as IVirtualScrollListConfig;

            // Each required piece is checked in turn. The object is deactivated before throwing so
            // that a half-configured list does not keep running Unity callbacks.
            if (m_Config == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format(
                    "{2}::Awake() -- Couldn't find ScrollList configuration attached to prefab {0}. You need a component implementing the {1} interface at the same level than the scroll list component",
                    gameObject, typeof(IVirtualScrollListConfig), typeof(VirtualScrollList)));
            }
            // These checks also warm the config's cached lookups, so later calls return the stored
            // references.
            if (m_Config.ScrollList<IVirtualScrollListController>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format(
                    "{2}::Awake() -- Couldn't find ScrollList. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.",
                    gameObject, typeof(IVirtualScrollListController), typeof(VirtualScrollList)));
            }
            if (m_Config.ViewPort<IScrollListViewport>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format(
                    "{2}::Awake() -- Couldn't find Viewport. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.",
                    gameObject, typeof(IScrollListViewport), typeof(VirtualScrollList)));
            }
            if (m_Config.ItemContainer<IVirtualScrollListItemContainer>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format(
                    "{2}::Awake() -- Couldn't find ItemContainer. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.",
                    gameObject, typeof(IVirtualScrollListItemContainer), typeof(VirtualScrollList)));
            }
            if (m_Config.Scroller<IVirtualScrollerController>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format(
                    "{2}::Awake() -- Couldn't find Scroller. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.",
                    gameObject, typeof(IVirtualScrollerController), typeof(VirtualScrollList)));
            }
            // Default behaviours must exist before any component Init runs, because the item
            // container caches the clamp behaviour during its own Init.
            AddDefaultComponents();

            // Scrollbar and MouseWheelController return null when their Use flags are off, so
            // these optional pieces are initialised only when enabled.
            if (m_Config.Scrollbar<IVirtualScrollbar>() != null)
            {
                m_Config.Scrollbar<IVirtualScrollbar>().Init(m_Config);
            }

            if (m_Config.MouseWheelController<IMouseWheelController>() != null)
            {
                m_Config.MouseWheelController<IMouseWheelController>().Init(m_Config);
            }

            // initialized all optionnal functionalities
            foreach (var scrollListComponent in m_Config.GetAllScrollListComponents())
            {
                // Every component on the functionalities container is initialised, including the
                // default behaviours added just above.
                scrollListComponent.Init(m_Config);
            }

            // bind internaly
            ScrollList.ItemPooled += ScrollListOnItemPooled;
            ScrollList.ItemUnpooled += ScrollListOnItemUnpooled;
            ScrollList.RendererInstanciated += ScrollListOnRendererInstanciated;
            ScrollList.OnCenterIndexChanged += ScrollListOnOnCenterIndexChanged;

            // Ready is raised only after all initialisation and binding are complete. Subscribers
            // added after Awake miss it and should check IsReady instead.
            IsReady = true;
            if (Ready != null)
            {
                Ready(this);
            }
        }

        /// <summary>
        /// EVENT Scroll list on item pooled.
        /// </summary>
        /// <param name="aVirtualScrollItemInfo">Virtual scroll item info.</param>
        protected virtual void ScrollListOnItemPooled(IVirtualScrollItemInfo aVirtualScrollItemInfo)
        {
            if (ItemPooled != null)
            {
                ItemPooled(aVirtualScrollItemInfo);
            }
        }

        /// <summary>
        /// EVENT ScrollList item unpooled
        /// </summary>
        /// <param name="aVirtualScrollItemInfo">Virtual scroll item info.</param>
        protected virtual void ScrollListOnItemUnpooled(IVirtualScrollItemInfo aVirtualScrollItemInfo)
        {
            if (ItemUnpooled != null)
            {
                ItemUnpooled(aVirtualScrollItemInfo);
            }
        }

        /// <summary>
        /// 
        /// EVENT ScrollList renderer instanciated
        /// 
        /// Used for tweaking the scroll list items
        /// </summary>
        /// <param name="aGameObject">Game object.</param>
        protected virtual void ScrollListOnRendererInstanciated(GameObject aGameObject)
        {
            if (RendererInstanciated != null)
            {
                RendererInstanciated(aGameObject);
            }
        }

        /// <summary>
        /// ScrollList EVENT on center index changed.
        /// </summary>
        /// <param name="aPreviousIndex">Previous index.</param>
        /// <param name="aCurrentIndex">Current index.</param>
        protected virtual void ScrollListOnOnCenterIndexChanged(int aPreviousIndex, int aCurrentIndex)
        {
            if (OnCenterIndexChanged != null)
            {
                OnCenterIndexChanged(aPreviousIndex, aCurrentIndex);
            }
        }

        /// <summary>
        /// 
        /// Add default functionalities if not specified.
        /// 
        /// If you want to be sure all functionalities are instance use a default config,
        /// otherwise you may have null reference.
        /// </summary>
        protected virtual void AddDefaultComponents()
        {
            // Each default is added only when no implementation of that interface is already
            // present, so a custom behaviour placed on the container takes precedence.
            if (m_Config.GetBehaviour<IScrollBehaviour>() == null)
            {
                m_Config.AddBehaviour<DefaultScrollBehaviour>();
            }
            if (m_Config.GetBehaviour<IDragBehaviour>() == null)
            {
                m_Config.AddBehaviour<DefaultDragBehaviour>();
            }
            if (m_Config.GetBehaviour<IClampBehaviour>() == null)
            {
                // The default clamp behaviour is a disabled one, so unless a clamp behaviour is
                // supplied, content is not clamped.
                m_Config.AddBehaviour<DisabledClampingBehaviour>();
            }
        }
        /// <summary>
        /// Forwards to the config, so the lookup runs on the functionalities container each time it
        /// is called.
        /// </summary>
        public T GetBehaviour<T>() where T : class, IVirtualScrollListComponent
        {
            return m_Config.GetBehaviour<T>();
        }
        #endregion
    }
}
