using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Scroller List config.
    /// </summary>
    public class VirtualScrollListConfig : UnityBehaviour, IVirtualScrollListConfig
    {
        #region FIELDS
        /// <summary>
        /// Canvas transform.
        /// </summary>
        public RectTransform m_CanvasTransform;

        /// <summary>
        /// Changing config midgame won't update you UI
        /// </summary>
        public bool m_AutoHideScrollbar = true;
        /// <summary>
        /// Changing config midgame won't update you UI
        /// </summary>
        public bool m_AutoScaleHandle = true;
        /// <summary>
        /// Maximum count of displayed items.
        /// </summary>
        public int m_MaxDisplayCount = 10;
        /// <summary>
        /// Changing config midgame won't update you UI
        /// </summary>
        public float m_MinHandleSize = 0.1f;
        /// <summary>
        /// Changing config midgame won't update you UI
        /// </summary>
        public float m_MouseWheelSensitivity = 100.0f;
        /// <summary>
        /// Changing config midgame won't update you UI
        /// </summary>
        public float m_OutOfBoundsTolerance = 3.0f;
        /// <summary>
        /// Fill direction for disposition of scroll list items.
        /// </summary>
        public VirtualScrollListEnum.EFillDirection m_FillDirection;

        /// <summary>
        /// Contained behaviours
        ///
        /// Container for all optionnal functionalities
        /// </summary>
        public GameObject m_FunctionalitiesContainer;
        /// <summary>
        /// Item container.
        /// </summary>
        private IVirtualScrollListItemContainer m_IItemContainer;
        /// <summary>
        /// Mouse wheel.
        /// </summary>
        private IMouseWheelController m_IMouseWheel;
        /// <summary>
        /// Scrollbar.
        /// </summary>
        private IVirtualScrollbar m_IScrollbar;
        /// <summary>
        /// Scroller.
        /// </summary>
        private IVirtualScrollerController m_IScroller;
        /// <summary>
        /// Scroll list.
        /// </summary>
        private IVirtualScrollListController m_IScrollList;
        /// <summary>
        /// Viewport.
        /// </summary>
        private IScrollListViewport m_IViewport;

        /// <summary>
        /// Mask of the scroll list (positioning stuff)
        /// </summary>
        public GameObject m_Mask;

        /// <summary>
        /// Mouse wheel controller.
        /// </summary>
        public GameObject m_MouseWheelController;

        /// <summary>
        /// 
        /// Changing config when there's currently scroll list item's on the diplay
        /// will break some things. ^^
        /// </summary>
        public float m_ItemPadding;

        /// <summary>
        /// 
        /// Keep Between 0 and 0.999
        /// </summary>
        public float m_PaddingBottom;

        /// <summary>
        /// 
        /// Keep Between 0 and 0.999
        /// </summary>
        public float m_PaddingLeft;

        /// <summary>
        /// 
        /// Keep Between 0 and 0.999
        /// </summary>
        public float m_PaddingRight;

        /// <summary>
        /// 
        /// Keep Between 0 and 0.999
        /// </summary>
        public float m_PaddingTop;

        /// <summary>
        /// Scroll speed.
        /// </summary>
        public float m_ScrollSpeed = 1.0f;
        /// <summary>
        /// Scrollbar.
        /// </summary>
        public GameObject m_Scrollbar;

        /// <summary>
        /// Is mouse wheel controle used ?
        /// </summary>
        public bool m_UseMouseWheel;
        /// <summary>
        /// Is scrollbar used ?
        /// </summary>
        public bool m_UseScrollbar;
        #endregion
        /// <summary>
        /// Reference to the Canvas Scaler
        /// </summary>
        public CanvasScaler m_CanvasScaler;
        /// <summary>
        /// Reference to the Canvas (Sorting layer, Order in Layer...)
        /// </summary>
        public Canvas m_Canvas;
        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        protected override void OnDestroy()
        {
            // References are cleared after the base teardown so that cached interface lookups do
            // not keep destroyed objects reachable.
            base.OnDestroy();

            m_CanvasScaler = null;
            m_Canvas = null;
            m_Scrollbar = null;
            m_MouseWheelController = null;
            m_CanvasTransform = null;
            m_FunctionalitiesContainer = null;
            m_IItemContainer = null;
            m_IMouseWheel = null;
            m_IScrollbar = null;
            m_IScroller = null;
            m_IScrollList = null;
            m_IViewport = null;
        }
        /// <summary>
        /// Gets all scroll list components.
        /// 
        /// BEWARE - KIND OF HEAVY BECAUSE CREATE AN ARRAY
        /// </summary>
        /// <returns>The all scroll list components.</returns>
        public virtual IVirtualScrollListComponent[] GetAllScrollListComponents()
        {
            // This returns every component implementing the interface, which can include the
            // scroll list, viewport and container themselves, so all of them receive Init in
            // Awake.
            Component[] lComponents = m_FunctionalitiesContainer.GetComponents(typeof(IVirtualScrollListComponent));

            // A new array is allocated on each call; avoid calling this per frame.
            IVirtualScrollListComponent[] lScrollListComponents = new IVirtualScrollListComponent[lComponents.Length];
            for (int i = 0; i < lComponents.Length; i++)
            {
                lScrollListComponents[i] = (IVirtualScrollListComponent) lComponents[i];
            }
            return lScrollListComponents;
        }

        /// <summary>
        /// Adds the behaviour.
        /// </summary>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void AddBehaviour<T>() where T : MonoBehaviour
        {
            // If no functionalities container is assigned, nothing is added. In that case
            // GetBehaviour still returns null afterwards.
            if (m_FunctionalitiesContainer != null)
            {
                m_FunctionalitiesContainer.AddComponent<T>();
            }
        }

        /// <summary>
        /// Gets the scroll list.
        /// </summary>
        /// <typeparam name="T">Scroll list type.</typeparam>
        /// <returns>Scroll list component.</returns>
        public virtual T ScrollList<T>() where T : class, IVirtualScrollListController
        {
            // The first non-null result is cached. A later call asking for a different T casts the
            // cached instance, so an incompatible T throws an InvalidCastException.
            if (m_IScrollList != null)
            {
                return (T) m_IScrollList;
            }

            // If nothing is found, the cached field stays null, so the lookup is retried on the
            // next call.
            m_IScrollList = Get<T>(m_FunctionalitiesContainer);
            return (T) m_IScrollList;
        }

        /// <summary>
        /// Gets the view port.
        /// </summary>
        /// <typeparam name="T">Viewport type.</typeparam>
        public virtual T ViewPort<T>() where T : class, IScrollListViewport
        {
            if (m_IViewport != null)
            {
                return (T) m_IViewport;
            }

            m_IViewport = Get<T>(m_FunctionalitiesContainer);
            return (T) m_IViewport;
        }
        
        /// <summary>
        /// Gets the item container.
        /// </summary>
        /// <typeparam name="T">Viewport type.</typeparam>
        public virtual T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer
        {
            if (m_IItemContainer != null)
            {
                return (T) m_IItemContainer;
            }

            m_IItemContainer = Get<T>(m_FunctionalitiesContainer);
            return (T) m_IItemContainer;
        }

        /// <summary>
        /// Gets the scroller.
        /// </summary>
        /// <typeparam name="T">Viewport type.</typeparam>
        public virtual T Scroller<T>() where T : class, IVirtualScrollerController
        {
            if (m_IScroller != null)
            {
                return (T) m_IScroller;
            }

            m_IScroller = Get<T>(m_FunctionalitiesContainer);
            return (T) m_IScroller;
        }

        /// <summary>
        /// Gets the optional behaviour singleton.
        /// </summary>
        /// <typeparam name="T">Optional behaviour type.</typeparam>
        public T GetBehaviour<T>() where T : class, IVirtualScrollListComponent
        {
            // This is not cached: each call runs GetComponent on the functionalities container.
            return Get<T>(m_FunctionalitiesContainer);
        }

        /// <summary>
        /// Gets the mouse wheel controller singleton.
        /// </summary>
        /// <typeparam name="T">Mouse wheel controller type.</typeparam>
        public virtual T MouseWheelController<T>() where T : class, IMouseWheelController
        {
            // Checked before the cache, so turning UseMouseWheel off at runtime hides an already
            // found controller without clearing it.
            if (!m_UseMouseWheel)
            {
                return null;
            }

            if (m_IMouseWheel != null)
            {
                return (T) m_IMouseWheel;
            }

            // The mouse wheel is looked up on its own GameObject rather than on the
            // functionalities container.
            m_IMouseWheel = Get<T>(m_MouseWheelController);
            return (T) m_IMouseWheel;
        }

        /// <summary>
        /// Gets the scrollbar singleton.
        /// </summary>
        /// <typeparam name="T">Scrollbar type.</typeparam>
        public virtual T Scrollbar<T>() where T : class, IVirtualScrollbar
        {
            // The scrollbar likewise returns null when disabled, even if it was found earlier.
            if (!m_UseScrollbar)
            {
                return null;
            }

            if (m_IScrollbar != null)
            {
                return (T) m_IScrollbar;
            }

            m_IScrollbar = Get<T>(m_Scrollbar);
            return (T) m_IScrollbar;
        }

        /// <summary>
        /// Gets the canvas scale in the world.
        /// </summary>
        /// <value>Canvas World scale.</value>
        [Obsolete("Renamed to 'Scale'.")]
        public virtual Vector3 CanvasScale { get { return Scale; } }

        /// <summary>
        /// Gets the scale of the canvas transform.
        /// </summary>
        /// <value>Canvas scale.</value>
        public virtual Vector3 Scale { get { return m_CanvasTransform.localScale; } }

        /// <summary>
        /// Gets the canvas.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                // This throws rather than returning null, so callers such as Camera and
                // ScrollMultiplier fail immediately when the canvas transform is not assigned.
                if (m_CanvasTransform == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }
                if (m_Canvas == null)
                {
                    // Any canvas assigned in the Inspector is kept; the canvas transform is
                    // searched only when none was set.
                    m_Canvas = m_CanvasTransform.GetComponent<Canvas>();
                }
                if (m_Canvas == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }
                return m_Canvas;
            }
        }

        /// <summary>
        /// Gets the canvas scaler.
        /// </summary>
        public CanvasScaler CanvasScaler
        {
            get
            {
                if (m_CanvasTransform == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }
                if (m_CanvasScaler == null)
                {
                    m_CanvasScaler = m_CanvasTransform.GetComponent<CanvasScaler>();
                }
                if (m_CanvasScaler == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }
                return m_CanvasScaler;
            }
        }

        /// <summary>
        /// 
        /// Gets the scroll multiplier.
        /// 
        /// Use to adapt Finger scroll/drag according to scale, resolution,...
        /// </summary>
        /// <value>The scale factor.</value>
        public Vector2 ScrollMultiplier
        {
            get
            {
                CanvasScaler lScaler = CanvasScaler;
                Vector2 lResolution = lScaler.referenceResolution;
                float lBlend = lScaler.matchWidthOrHeight;
                // Each axis ratio is the reference resolution over the screen size. For example,
                // 1920x1080 on a 960x540 screen gives 2 and 2.
                Vector3 lRatio = new Vector3(lResolution.x / Screen.width, lResolution.y / Screen.height);
                // This blends the two ratios by matchWidthOrHeight, the way CanvasScaler matches
                // width or height. With a blend of 0.5 and ratios 2 and 1, the scale is 1.5.
                float lScale = (1.0f - lBlend) * lRatio.x + lBlend * lRatio.y;
                // Both components receive the same blended scale, so the drag is scaled uniformly.
                // The z value is dropped when converted to Vector2.
                lRatio = new Vector3(lScale, lScale);
                return lRatio;
            }
        }

        /// <summary>
        /// 
        /// Gets the camera.
        /// 
        /// Used for various transformation
        /// </summary>
        /// <value>The camera.</value>
        public virtual Camera Camera { get { return Canvas.worldCamera; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="BelmeZa.VirtualScrollListConfig" /> auto hide scrollbar.
        /// </summary>
        /// <value><c>true</c> if auto hide scrollbar; otherwise, <c>false</c>.</value>
        public virtual bool AutoHideScrollbar { get { return m_AutoHideScrollbar; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="BelmeZa.VirtualScrollListConfig" /> auto scale handle.
        /// 
        /// That mean the child handle will be scale according to
        /// 
        /// handle size / ( virtual size / visible size )
        /// 
        /// WARNING : If a Max Size is set for scrollbar it will use it.
        /// </summary>
        /// <value><c>true</c> if auto scale handle; otherwise, <c>false</c>.</value>
        public virtual bool AutoScaleHandle { get { return m_AutoScaleHandle; } }

        /// <summary>
        /// 
        /// Gets the minimum size of the handle.
        /// </summary>
        /// <value>The minimum size of the handle.</value>
        public virtual float MinHandleSize { get { return m_MinHandleSize; } }

        /// <summary>
        /// Gets the maximum count of displayed item.
        /// </summary>
        /// <value>The maximum count of displayed item.</value>
        public virtual int MaxDisplayCount { get { return m_MaxDisplayCount; } }

        /// <summary>
        /// 
        /// How to fill items.
        /// 
        /// Because we put a row on the same line use the FillDirection to
        /// know where to put the content and how to assume positioning.
        /// </summary>
        /// <value>Direction.</value>
        public virtual VirtualScrollListEnum.EFillDirection FillDirection
        {
            get { return m_FillDirection; }
        }

        /// <summary>
        ///  Top padding.
        /// </summary>
        public virtual float PaddingTop { get { return m_PaddingTop; } }

        /// <summary>
        /// Bottom padding.
        /// </summary>
        public virtual float PaddingBottom { get { return m_PaddingBottom; } }

        /// <summary>
        /// Left padding.
        /// </summary>
        public virtual float PaddingLeft { get { return m_PaddingLeft; } }

        /// <summary>
        /// Right padding.
        /// </summary>
        public virtual float PaddingRight { get { return m_PaddingRight; } }

        /// <summary>
        /// 
        /// Gets the out of bounds tolerance.
        /// 
        /// If you got some trouble from elasticity when scrolling
        /// with the finger try to reduce tolerance from scrolling.
        /// 
        /// Value should be between 1 and 2
        ///
        /// Allow the item to be outside the bounds by a defined amount, otherwise
        /// the item will be reseted
        /// </summary>
        [Obsolete("OutOfBoundsTolerance is handle on the clamp behaviour", true)]
        public virtual float OutOfBoundsTolerance
        {
            get { return m_OutOfBoundsTolerance; }
        }

        /// <summary>
        ///  The % of momentum loss per millisecond.
        /// </summary>
        [Obsolete("MomentumDecay is handle on the drag behaviour", true)]
        public virtual float MomentumDecay
        {
            get { return 0.0f; }
        }

        /// <summary>
        ///  Momentum velocity.
        /// </summary>
        [Obsolete("MomentumVelocity is handle on the drag behaviour", true)]
        public virtual float MomentumVelocity
        {
            get { return 0.0f; }
        }
        /// <summary>
        /// 
        /// Gets the padding between items.
        /// </summary>
        /// <value>Padding.</value>
        public float PaddingBetweenItems { get { return m_ItemPadding; } }

        /// <summary>
        /// 
        /// Gets the scroll speed.
        /// 
        /// Speed at which we scroll with the visual feedback !!! (Scroll bar)
        /// </summary>
        /// <value>The scroll speed.</value>
        public virtual float ScrollSpeed { get { return m_ScrollSpeed; } }

        /// <summary>
        /// 
        /// Gets the mouse wheel sensitivity.
        /// 
        /// Speed at which we scroll with the mouse wheel
        /// </summary>
        /// <value>The mouse wheel sensitivity.</value>
        public virtual float MouseWheelSensitivity { get { return m_MouseWheelSensitivity; } }

        /// <summary>
        /// 
        /// Gets the transform of the mask.
        /// 
        /// Parent for the container :
        ///   Container will share the position of the mask and it
        ///   won't matter scroll list positioning, from center or whatever it will be
        ///   always attached to mask position.
        /// </summary>
        /// <value>The mask transform.</value>
        public virtual Transform MaskTransform
        {
            get { return m_Mask != null ? m_Mask.transform : null; }
        }

        /// <summary>
        /// 
        /// Gets the mask.
        /// 
        /// Parent for the container :
        ///   Container will share the position of the mask and it
        ///   won't matter scroll list positioning, from center or whatever it will be
        ///   always attached to mask position.
        /// </summary>
        /// <value>The arent container.</value>
        public virtual GameObject Mask { get { return m_Mask; } }

        /// <summary>
        ///  Is scroll bar used ?.
        /// </summary>
        public virtual bool UseScrollbar { get { return m_UseScrollbar; } }

        /// <summary>
        /// Do we use the mouseWheel.
        /// </summary>
        public virtual bool UseMouseWheel { get { return m_UseMouseWheel; } }

        GameObject IVirtualScrollListConfig.gameObject
        {
            // This is an explicit interface implementation, so it exposes Unity's gameObject
            // through the config interface without hiding the inherited member.
            get { return base.gameObject; }
        }
        /// <summary>
        /// 
        /// Retrieve a component contained on the GameObject given as parameter
        /// </summary>
        /// <typeparam name="T">Component type.</typeparam>
        /// <param name="aGameObject">Game object.</param>
        protected static T Get<T>(GameObject aGameObject) where T : class
        {
            // Unassigned optional GameObjects resolve to null here instead of throwing, which is
            // why the config getters can return null.
            if (aGameObject == null)
            {
                return null;
            }

            // The lookup uses the non-generic GetComponent with an interface type, so it can find
            // components by interface.
            return aGameObject.GetComponent(typeof(T)) as T;
        }
    }
}
