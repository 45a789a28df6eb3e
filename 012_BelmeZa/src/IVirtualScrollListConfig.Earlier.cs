using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Interface for the Virtual Scroll List Config.
    /// </summary>
    public interface IVirtualScrollListConfig
    {
        #region PROPERTIES

        /// <summary>
        /// Gets a value indicating whether this instance auto hide scrollbar.
        /// </summary>
        /// <value><c>true</c> if this instance auto hide scrollbar; otherwise, <c>false</c>.</value>
        bool AutoHideScrollbar { get; }

        /// <summary>
        /// Gets a value indicating whether this instance auto scale handle.
        /// </summary>
        /// <value><c>true</c> if this instance auto scale handle; otherwise, <c>false</c>.</value>
        bool AutoScaleHandle { get; }

        /// <summary>
        /// Gets the camera.
        /// </summary>
        /// <value>The camera.</value>
        Camera Camera { get; }

        /// <summary>
        /// Gets the canvas scale.
        /// </summary>
        /// <value>The canvas scale.</value>
        [Obsolete("Renamed to 'Scale'.")]
        Vector3 CanvasScale { get; }

        /// <summary>
        /// Gets the scale.
        /// </summary>
        /// <value>The canvas scale.</value>
        Vector3 Scale { get; }

        /// <summary>
        /// 
        /// Fill direction for disposition of scroll list item.
        /// 
        /// @Warning changing Fill direction at runtime may break display
        /// </summary>
        /// <value>The direction.</value>
        VirtualScrollListEnum.EFillDirection FillDirection { get; }

        /// <summary>
        /// 
        /// Gets the game object.
        /// 
        /// Game object holding the config.
        /// </summary>
        /// <value>The game object.</value>
        GameObject gameObject { get; }

        /// <summary>
        /// 
        /// Gets the maximum display count.
        /// 
        /// Display count is used for instance pool :
        ///   It contain display count + 1 items
        /// </summary>
        /// <value>The maximum display count.</value>
        int MaxDisplayCount { get; }

        /// <summary>
        /// Gets the minimum size of the handle.
        /// </summary>
        /// <value>The minimum size of the handle.</value>
        float MinHandleSize { get; }

        /// <summary>
        /// Gets the scroll speed.
        /// </summary>
        /// <value>The scroll speed.</value>
        float ScrollSpeed { get; }

        /// <summary>
        /// Gets the mouse wheel sensitivity.
        /// </summary>
        /// <value>The mouse wheel sensitivity.</value>
        float MouseWheelSensitivity { get; }

        /// <summary>
        /// 
        /// Gets the transform of the mask.
        /// 
        /// PArent for the container :
        ///   Container will share the position of the mask and it
        ///   won't matter scroll list positioning, from center or whatever it will be
        ///   always attached to mask position.
        /// </summary>
        /// <value>The mask transform.</value>
        Transform MaskTransform { get; }
        
        /// <summary>
        /// 
        /// Gets the mask..
        /// 
        /// PArent for the container :
        ///   Container will share the position of the mask and it
        ///   won't matter scroll list positioning, from center or whatever it will be
        ///   always attached to mask position.
        /// </summary>
        /// <value>The arent container.</value>
        GameObject Mask { get; }

        /// <summary>
        /// Gets the size of the OOB.
        /// </summary>
        /// <value>The size of the OOB.</value>
        [Obsolete("OutOfBoundsTolerance is handle on the clamp behaviour", true)]
        float OutOfBoundsTolerance { get; }

        /// <summary>
        /// Gets the padding between items.
        /// </summary>
        /// <value>Padding.</value>
        float PaddingBetweenItems { get; }

        /// <summary>
        /// Gets the padding bottom.
        /// </summary>
        /// <value>The padding bottom.</value>
        float PaddingBottom { get; }

        /// <summary>
        /// Gets the padding left.
        /// </summary>
        /// <value>The padding left.</value>
        float PaddingLeft { get; }

        /// <summary>
        /// Gets the padding right.
        /// </summary>
        /// <value>The padding right.</value>
        float PaddingRight { get; }

        /// <summary>
        /// Gets the padding top.
        /// </summary>
        /// <value>The padding top.</value>
        float PaddingTop { get; }

        /// <summary>
        /// Gets the scroll multiplier.
        /// 
        /// Use to adapt Finger scroll/drag according to scale, resolution,...
        /// </summary>
        /// <value>The scroll multiplier.</value>
        Vector2 ScrollMultiplier { get; }

        /// <summary>
        /// 
        /// Gets a value indicating whether this instance use scrollbar.
        /// </summary>
        /// <value><c>true</c> if this instance use scrollbar; otherwise, <c>false</c>.</value>
        bool UseScrollbar { get; }

        /// <summary>
        /// 
        /// Gets a value indicating whether this instance use mouse wheel.
        /// </summary>
        /// <value><c>true</c> if this instance use mouse wheel; otherwise, <c>false</c>.</value>
        bool UseMouseWheel { get; }

        #endregion

        #region METHODS

        #region OPTIONAL BEHAVIOURS

        /// <summary>
        /// Gets all scroll list components.
        /// 
        /// BEWARE - KIND OF HEAVY BECAUSE CREATE AN ARRAY
        /// </summary>
        /// <returns>The all scroll list components.</returns>
        IVirtualScrollListComponent[] GetAllScrollListComponents();

        /// <summary>
        /// 
        /// Gets the optional behaviour singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Optional behaviour type.</typeparam>
        T GetBehaviour<T>() where T : class, IVirtualScrollListComponent;

        /// <summary>
        /// Adds the behaviour.
        /// </summary>
        /// <typeparam name="T">Behaviour type.</typeparam>
        void AddBehaviour<T>() where T : MonoBehaviour;
        #endregion

        #region FUNCTIONALITIES
        /// <summary>
        /// Gets the viewport singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Viewport type.</typeparam>
        T ViewPort<T>() where T : class, IScrollListViewport;

        /// <summary>
        /// 
        /// Gets the scroller singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Scroller type.</typeparam>
        T Scroller<T>() where T : class, IVirtualScrollerController;

        /// <summary>
        /// 
        /// Gets the scroll list singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Scroll list type.</typeparam>
        T ScrollList<T>() where T : class, IVirtualScrollListController;

        /// <summary>
        /// 
        /// Gets the scrollbar singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Scrollbar type.</typeparam>
        T Scrollbar<T>() where T : class, IVirtualScrollbar;

        /// <summary>
        /// 
        /// Gets the mouse wheel controller singleton.
        /// 
        /// Cheap
        /// </summary>
        /// <typeparam name="T">Mouse wheel controller type.</typeparam>
        T MouseWheelController<T>() where T : class, IMouseWheelController;

        /// <summary>
        /// 
        /// Gets the item container.
        /// 
        /// Cheep
        /// </summary>
        /// <typeparam name="T">VirtualScrollItemContainer type.</typeparam>
        T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer;
        #endregion
        #endregion
    }
}
