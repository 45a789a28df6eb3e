/*
 * Spins a single wheel by the distance it rolled forward since the last frame and feeds ground
 * effects. Each LateUpdate raycasts down for the floor and adds rotation only while grounded. It
 * then reapplies the total from the wheel's initial local rotation, passes terrain, position and
 * facing to the FX spawner, and stores this frame's wheel position and character rotation for the
 * next delta.
 */
using UnityEngine;

public class WheelRotator : MonoBehaviour
{
    /// <summary>
    /// Added to the radius for the ground ray; for example, a radius of 0.4 gives a 0.65 ray.
    /// </summary>
    private const float TOUCH_FLOOR_EPSILON = 0.25f;
    public Transform m_Character;
    public Transform m_Wheel;
    public float m_WheelRadius;
    public Vector3 m_RotationAxis;
    public LayerMask m_EnvironmentLayer;
    public WheelFXSpawner m_FXSpawner;

    private bool m_TouchingFloor;
    private RaycastHit m_FloorHit;
    private float m_WheelCircumference;
    private Quaternion m_PrevCharRot;
    private Quaternion m_InitLocalRotation;
    private Vector3 m_PrevWheelPos;
    private float m_TotalRot;

    private void OnEnable()
    {
        // The axis check requires a length of at least 1, so a zero axis or a short one such as
        // (0.5,0,0) disables the component.
        if (m_Character == null || m_Wheel == null || m_WheelRadius <= 0f || m_RotationAxis.sqrMagnitude < 1f)
        {
            enabled = false;
            return;
        }

        //Init data
        m_InitLocalRotation = m_Wheel.localRotation;

        m_PrevWheelPos = m_Wheel.position;
        m_WheelCircumference = 2 * Mathf.PI * m_WheelRadius;
        m_TotalRot = 0f;
        m_PrevCharRot = m_Character.rotation;
    }

    private void LateUpdate()
    {
        CheckTouchingFloor();
        ComputeRotation();
        ApplyWheelRotation();
        UpdateFX();

        m_PrevWheelPos = m_Wheel.position;
        m_PrevCharRot = m_Character.rotation;
    }

    private void ComputeRotation()
    {
        // Airborne frames add no rotation, but the stored position still updates, so landing
        // doesn't add the distance moved in the air.
        if (m_TouchingFloor == false)
        {
            return;
        }

        Vector3 lTravelDir = m_PrevCharRot * Vector3.forward;
        Vector3 lTravel = m_Wheel.position - m_PrevWheelPos;
        // Example: moving 0.5 along last frame's forward with radius 0.25 (circumference about
        // 1.57) adds about 114.6 degrees; moving backward gives a negative angle.
        float lTravelAmount = Vector3.Dot(lTravel, lTravelDir);
        float lRotationAmount = (lTravelAmount / m_WheelCircumference) * 360f;

        m_TotalRot += lRotationAmount;
        m_TotalRot %= 360f;
    }

    private void ApplyWheelRotation()
    {
        // Resetting first makes Rotate apply the total angle once instead of stacking it each
        // frame.
        m_Wheel.localRotation = m_InitLocalRotation;
        m_Wheel.Rotate(m_RotationAxis, m_TotalRot);
    }

    private void UpdateFX()
    {
        if (m_FXSpawner != null)
        {
            m_FXSpawner.CurrentTerrain = GetFloorType();
            m_FXSpawner.FXPosition = GetFXPosition();
            m_FXSpawner.FXRotation = GetFXRotation();
        }
    }

    private ETerrainType GetFloorType()
    {
        if (m_TouchingFloor)
        {
            if (m_FloorHit.rigidbody != null)
            {
                DecorDataMeshLiquidPool lFloorItem = m_FloorHit.rigidbody.gameObject.GetComponent<DecorDataMeshLiquidPool>();
                if (lFloorItem != null)
                {
                    return lFloorItem.m_TerrainType;
                }
            }
            return ETerrainType.ROCK;
        }
        return ETerrainType.NONE;
    }

    private void CheckTouchingFloor()
    {
        float lMaxDistance = (m_WheelRadius + TOUCH_FLOOR_EPSILON);
        m_TouchingFloor = Physics.Raycast(m_Wheel.position, Vector3.down, out m_FloorHit, lMaxDistance, m_EnvironmentLayer);
    }

    private Vector3 GetFXPosition()
    {
        if (m_TouchingFloor)
        {
            return m_FloorHit.point;
        }
        else
        {
            return m_Wheel.position + m_WheelRadius * Vector3.down;
        }
    }

    private Quaternion GetFXRotation()
    {
        Vector3 lWheelAxe = m_Wheel.rotation * m_RotationAxis;
        Vector3 lCross = Vector3.Cross(lWheelAxe, Vector3.up);
        return Quaternion.LookRotation(lCross);
    }
}
