/*
 * Orbits this object around m_Target while m_Rotating is set. Each frame it turns to face the
 * target, then moves along its own right axis by m_Speed units per second, so the repeated
 * re-aiming bends the path around the target.
 */
using UnityEngine;

public class AutomaticCameraTurnDebug : MonoBehaviour
{
    public GameObject m_Target;
    public bool m_Rotating = true;
    public float m_Speed = 1f;

    void Update()
    {
        if (m_Rotating && m_Target != null)
        {
            transform.LookAt(m_Target.transform);
            transform.Translate(Vector3.right * Time.deltaTime * m_Speed);
        }
    }
}
