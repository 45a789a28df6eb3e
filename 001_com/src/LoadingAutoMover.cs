/*
 * Spins and moves its transform every frame. m_Rotation is degrees per second added to an
 * accumulated Euler angle that becomes the local rotation, and m_MoveSpeed is units per second
 * moved along the object's own axes. m_DebugFaster repeats the whole step that many times per
 * frame.
 */
using UnityEngine;

public class LoadingAutoMover : MonoBehaviour
{
    public Vector3 m_Rotation; //Degree
    public Vector3 m_MoveSpeed;

    public const float ROTATION_ANGLE = 360f;

    public int m_DebugFaster = 1;
    Vector3 m_CurrentRotation;

    // Update is called once per frame
    void Update ()
    {
        // A value of 0 or less skips the step, and the object stays still.
        for (int i = 0; i < m_DebugFaster; ++i)
        {
            m_CurrentRotation = new Vector3(ModAngle(m_CurrentRotation.x + m_Rotation.x * Time.deltaTime)
                                           , ModAngle(m_CurrentRotation.y + m_Rotation.y * Time.deltaTime)
                                           , ModAngle(m_CurrentRotation.z + m_Rotation.z * Time.deltaTime));
            transform.localRotation = Quaternion.Euler(m_CurrentRotation);
            transform.Translate(m_MoveSpeed * Time.deltaTime);
        }
    }

    private float ModAngle(float aAngle)
    {
        // C# % keeps the sign, so 370 gives 10 and -370 gives -10; Euler accepts both.
        return aAngle % ROTATION_ANGLE;
    }
}
