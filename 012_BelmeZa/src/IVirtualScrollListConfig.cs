using UnityEngine;
using UnityEngine.UI;
using System;
namespace BelmeZa
{
    /// <summary>
    /// Abstract representation of a virtual scroll list configuration
    /// </summary>
    public interface IVirtualScrollListConfig
    {
        /// <summary>
        /// get a scroll list component
        /// </summary>
        T ScrollList<T>() where T : class, IVirtualScrollListController;
        /// <summary>
        /// get the view port component
        /// </summary>
        T ViewPort<T>() where T : class, IScrollListViewport;
        /// <summary>
        /// get the item container component
        /// </summary>
        T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer;
        /// <summary>
        /// get the scrollbar componenet
        /// </summary>
        T Scrollbar<T>() where T : class, IVirtualScrollbar;
        /// <summary>
        /// get the mouse wheel controller component
        /// </summary>
        T MouseWheelController<T>() where T : class, IMouseWheelController;
        /// <summary>
        /// get the sccoll controller component
        /// </summary>
        T Scroller<T>() where T : class, IVirtualScrollerController;
        /// <summary>
        /// Camera related to the rendering of the list
        /// </summary>
        Camera Camera { get; }
        /// <summary>
        /// Main List game object
        /// </summary>
        GameObject gameObject { get; }
        /// <summary>
        /// List Mask game object
        /// </summary>
        GameObject Mask { get; }
        /// <summary>
        /// Scale factor of the canvas (replace by Scale)
        /// </summary>
        [Obsolete("Use 'Scale' instead")]
        Vector3 CanvasScale { get; }
        /// <summary>
        /// Scale factor of the canvas)
        /// </summary>
        Vector3 Scale { get; }
        /// <summary>
        /// Canvas associated to the rendered list
        /// </summary>
        Canvas Canvas { get; }
        /// <summary>
        /// Canvas scaler associated to the rendered list
        /// </summary>
        CanvasScaler CanvasScaler { get; }
        /// <summary>
        /// Multiplier to control the speed before and after the drag in the list
        /// </summary>
        Vector2 ScrollMultiplier { get; }
        /// <summary>
        /// Should we hide the scrollbar when there is no need for it
        /// </summary>
        bool AutoHideScrollbar { get; }
        /// <summary>
        /// Should the scrollbar be scaled based on the content length
        /// </summary>
        bool AutoScaleHandle { get; }
        /// <summary>
        /// If auto scale handle, the maximum size the scroll bar could
        /// </summary>
        float MinHandleSize { get; }
        /// <summary>
        /// Maxinum number of items which could be displayed at the same times (so how many do we need to render simotelounsly)
        /// </summary>
        int MaxDisplayCount { get; }
        /// <summary>
        /// in which direction are we going to fill the space first
        /// </summary>
        VirtualScrollListEnum.EFillDirection FillDirection { get; }
        /// <summary>
        /// space between items
        /// </summary>
        float PaddingBetweenItems { get; }
        /// <summary>
        /// space from the top side
        /// </summary>
        float PaddingTop { get; }
        /// <summary>
        /// space form the bottom side
        /// </summary>
        float PaddingBottom { get; }
        /// <summary>
        /// space from the left
        /// </summary>
        float PaddingLeft { get; }
        /// <summary>
        /// space from the right
        /// </summary>
        float PaddingRight { get; }
        /// <summary>
        /// How many tolerance do we allow the scroller to go out of bound before snapping back
        /// </summary>
        [Obsolete("OutOfBoundsTolerance is handle on the clamp behaviour", true)]
        float OutOfBoundsTolerance { get; }
        /// <summary>
        /// How fast the virtual scroller should slow down after its been release form being dragged
        /// </summary>
        [Obsolete("MomentumDecay is handle on the drag behaviour", true)]
        float MomentumDecay { get; }
        /// <summary>
        /// How fast the virtual scroller should scroll after its been release form being dragged
        /// </summary>
        [Obsolete("MomentumVelocity is handle on the drag behaviour", true)]
        float MomentumVelocity { get; }
        /// <summary>
        /// Scroll speed when using the scroller to animate the scroll.
        /// </summary>
        float ScrollSpeed { get; }
        /// <summary>
        /// Sensitivity of the mouse wheel behaviour
        /// </summary>
        float MouseWheelSensitivity { get; }
        /// <summary>
        /// Masl transform, because in some system it will be easier to use the transform of the mask instead of the mask game object
        /// </summary>
        Transform MaskTransform { get; }
        /// <summary>
        /// If we a scroll bar we do not want to use the mouse wheel behaviour
        /// </summary>
        bool UseScrollbar { get; }
        /// <summary>
        /// Should the list controller have a mouse wheel behaviour
        /// </summary>
        bool UseMouseWheel { get; }
        /// <summary>
        /// Get all the behaviour registered in the virtual scroll list
        /// </summary>
        IVirtualScrollListComponent[] GetAllScrollListComponents();
        /// <summary>
        /// Get a scroll list behaviour inheriting from IVirtualScrollListComponent
        /// </summary>
        T GetBehaviour<T>() where T : class, IVirtualScrollListComponent;
        /// <summary>
        /// Add a custom behaviour to the scroll list
        /// </summary>
        void AddBehaviour<T>() where T : MonoBehaviour;
    }
}
