/*
 * Turns a mouse-wheel event into a vertical scroll delta: it inverts the wheel's y direction,
 * scales it by the configured sensitivity, and passes it on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerVertical : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            var delta = aEventData.scrollDelta.y * -1.0f;
            delta *= m_Config.MouseWheelSensitivity;

            DispatchScrollEvent(new Vector2(0.0f, delta));
        }
    }
}
