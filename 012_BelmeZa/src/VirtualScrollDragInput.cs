/*
 * Relays the Unity EventSystem begin-drag, drag and end-drag callbacks as plain C# events for
 * other scroll components to subscribe to. Drag carries the pointer delta since the previous drag
 * event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class VirtualScrollDragInput : UnityBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public event Action BeginDrag;
        public event Action<Vector2> Drag;
        public event Action EndDrag;

        public virtual void OnBeginDrag(PointerEventData aEventData)
        {
            if (BeginDrag != null)
            {
                // Each event is raised only when it has subscribers; with none, the callback does
                // nothing.
                BeginDrag();
            }
        }

        public virtual void OnDrag(PointerEventData aEventData)
        {
            if (Drag != null)
            {
                Drag(aEventData.delta);
            }
        }

        public virtual void OnEndDrag(PointerEventData aEventData)
        {
            if (EndDrag != null)
            {
                EndDrag();
            }
        }
    }
}
