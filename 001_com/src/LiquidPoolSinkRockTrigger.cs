/*
 * Marks the volume where rocks sink. A rock entering it gets liquid-pool drag and a velocity
 * reset, and leaving it removes that drag, with each change announced to the liquid pool loader
 * through OnRockStartSink and OnRockStopSink.
 */
using UnityEngine;

public class LiquidPoolSinkRockTrigger : MonoBehaviour
{
    public float m_DragValue;
    public float m_DragAngularValue;

    public System.Action<GameObject> OnRockStartSink = delegate (GameObject aRockGO) { };
    public System.Action<GameObject> OnRockStopSink = delegate (GameObject aRockGO) { };

    private void OnTriggerEnter(Collider aOtherCollider)
    {
        // Only colliders whose own object has a RockDragHandler count, since parents are not
        // searched.
        RockDragHandler rockDragHandler = aOtherCollider.GetComponent<RockDragHandler>();
        if (rockDragHandler != null)
        {
            rockDragHandler.EnableDrag(RockDragHandlerType.LIQUID_POOL, m_DragValue, m_DragAngularValue);
            rockDragHandler.ResetVelocity();
            OnRockStartSink(rockDragHandler.gameObject);
        }
    }

    private void OnTriggerExit(Collider aOtherCollider)
    {
        RockDragHandler rockDragHandler = aOtherCollider.GetComponent<RockDragHandler>();
        if (rockDragHandler != null)
        {
            rockDragHandler.DisableDrag(RockDragHandlerType.LIQUID_POOL);
            OnRockStopSink(rockDragHandler.gameObject);
        }
    }
}
