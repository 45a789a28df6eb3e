/*
 * Animates a tracked vehicle's tread and wheels from how far its track bone moves forward each
 * frame, and feeds ground effects. Each LateUpdate raycasts down from the bone, scrolls the tread
 * texture offset, spins each wheel, updates the FX spawner, and then stores this frame's bone
 * position and character rotation for the next delta. ApplyForcedRotation and StopForcedRotation
 * drive the tread from an easing sequence instead of from movement, even in the air.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrackRotator : MonoBehaviour
{
    private const string TREAD_PARAM = "_TreadPan";

    public Transform m_Character;
    public Transform m_TrackBone;
    public float m_TrackBoneToFloorOffset;
    public Vector3 m_SpawnerOffset = Vector3.zero;
    public Vector4 m_UVOffsetAxis;
    public Renderer m_TrackRenderer;
    public int m_TrackMaterialIndex;
    public int m_NbTrackPieces;
    public float m_OnePieceLength;
    public List<TrackWheelInfo> m_TrackWheels = new List<TrackWheelInfo>();

    public WheelFXSpawner m_FXSpawner;
    public LayerMask m_EnvironmentLayer;

    private bool m_TouchingFloor;
    private RaycastHit m_RayHit;

    private float m_TotalUVLenght;
    private Quaternion m_PrevCharRot;
    private Vector3 m_PrevTrackPos;

    private bool m_ForceRotation;
    /// <summary>
    /// Easing sequence whose Current holds a Vector3 with the tread speed in x; it is advanced once
    /// per frame while forced rotation is on.
    /// </summary>
    System.Collections.IEnumerator m_ForcedRotateEaseFct;

    [Serializable]
    public class TrackWheelInfo
    {
        public Transform m_Wheel;
        public float m_Radius;
        [HideInInspector]
        public float m_WheelCirc;
        [HideInInspector]
        public Quaternion m_InitLocalRot;
        public Vector3 m_RotAxis;
        [HideInInspector]
        public float m_curRot;
    }

    private void OnEnable()
    {
        // Disables the component when references or positive piece settings are missing, which
        // keeps the UV length divisor above zero.
        if (m_Character == null || m_TrackRenderer == null || m_NbTrackPieces <= 0 || m_OnePieceLength <= 0f)
        {
            enabled = false;
            return;
        }

        m_TotalUVLenght = m_NbTrackPieces * m_OnePieceLength;
        foreach (TrackWheelInfo lWheelInfo in m_TrackWheels)
        {
            lWheelInfo.m_WheelCirc = 2 * Mathf.PI * lWheelInfo.m_Radius;
            lWheelInfo.m_curRot = 0f;
            lWheelInfo.m_InitLocalRot = lWheelInfo.m_Wheel.localRotation;
        }

        //Initial positions
        m_PrevTrackPos = m_TrackBone.position;
        m_PrevCharRot = m_Character.rotation;
    }

    private void LateUpdate()
    {
        CheckTouchingFloor();
        MoveTrack();
        UpdateFX();

        m_PrevCharRot = m_Character.rotation;
        m_PrevTrackPos = m_TrackBone.position;
    }

    private void CheckTouchingFloor()
    {
        // The ray is only as long as the bone-to-floor offset, so the track counts as grounded
        // only within that distance.
        float lMaxDistance = (m_TrackBoneToFloorOffset);
        m_TouchingFloor = Physics.Raycast(m_TrackBone.position, Vector3.down, out m_RayHit, lMaxDistance, m_EnvironmentLayer);
    }

    private void MoveTrack()
    {
        if (m_TouchingFloor == false && m_ForceRotation == false)
        {
            return;
        }

        float lDistance = ComputeTravelledDistance();

        // Ajust uv shift
        float lMove = lDistance / m_TotalUVLenght;

        if (m_TrackRenderer.materials[m_TrackMaterialIndex].HasProperty(TREAD_PARAM))
        {
            Vector4 lUVOffset = m_TrackRenderer.materials[m_TrackMaterialIndex].GetVector(TREAD_PARAM);
            // Example: 8 pieces of 0.5 give a length of 4, so moving 1 forward shifts the offset
            // by 0.25 along m_UVOffsetAxis. Each component wraps with % 1, which keeps the sign
            // when moving backward.
            lUVOffset += lMove * m_UVOffsetAxis;
            lUVOffset.x %= 1f;
            lUVOffset.y %= 1f;
            lUVOffset.z %= 1f;
            lUVOffset.w %= 1f;
            m_TrackRenderer.materials[m_TrackMaterialIndex].SetVector(TREAD_PARAM, lUVOffset);
        }

        // Turn wheels
        MoveTrackWheels(lDistance);
    }

    private float ComputeTravelledDistance()
    {
        float lDistance = 0f;
        if (m_ForceRotation)
        {
            // -1 remains when Current is null, as before the first step, so a zero at the very
            // start of an ease-in doesn't end forced rotation.
            float lPrevForce = -1;
            if(m_ForcedRotateEaseFct.Current != null)
            {
                lPrevForce = ((Vector3)m_ForcedRotateEaseFct.Current).x;
            }

            m_ForcedRotateEaseFct.MoveNext();
            Vector3 lForcedMove = (Vector3)m_ForcedRotateEaseFct.Current;
            float lCurrentForce = lForcedMove.x;
            lDistance = Time.deltaTime * lCurrentForce;
            // Forced mode ends on the first frame the speed is exactly zero after an earlier
            // reading, as at the end of an ease-out to zero.
            if (lCurrentForce == 0f && lPrevForce >= 0)
            {
                m_ForceRotation = false;
            }
        }
        else
        {
            // Uses last frame's facing so only forward or backward motion counts; sideways drift
            // gives zero and reversing gives a negative distance.
            Vector3 lTravelDir = m_PrevCharRot * Vector3.forward;
            Vector3 lTravel = m_TrackBone.position - m_PrevTrackPos;
            lDistance = Vector3.Dot(lTravel, lTravelDir);
        }
        return lDistance;
    }

    private void MoveTrackWheels(float aDistance)
    {
        foreach (TrackWheelInfo lWheelInfo in m_TrackWheels)
        {
            // Example: radius 0.5 gives a circumference of about 3.14, so moving 1 turns the wheel
            // about 114.6 degrees; the angle wraps at 360.
            float lRotationAmount = (aDistance / lWheelInfo.m_WheelCirc) * 360f;
            lWheelInfo.m_curRot += lRotationAmount;
            lWheelInfo.m_curRot = lWheelInfo.m_curRot % 360f;

            // Resetting to the initial rotation before Rotate keeps rotations from stacking on the
            // transform.
            lWheelInfo.m_Wheel.localRotation = lWheelInfo.m_InitLocalRot;
            lWheelInfo.m_Wheel.Rotate(lWheelInfo.m_RotAxis, lWheelInfo.m_curRot);
        }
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
            // Only floors whose rigidbody carries the liquid-pool component report their own
            // terrain; any other hit counts as rock.
            if (m_RayHit.rigidbody != null)
            {
                DecorDataMeshLiquidPool lFloorItem = m_RayHit.rigidbody.gameObject.GetComponent<DecorDataMeshLiquidPool>();
                if (lFloorItem != null)
                {
                    return lFloorItem.m_TerrainType;
                }
            }
            return ETerrainType.ROCK;
        }
        return ETerrainType.NONE;
    }

    private Vector3 GetFXPosition()
    {
        if (m_TouchingFloor)
        {
            return m_RayHit.point + m_SpawnerOffset;
        }
        else
        {
            return m_TrackBone.position + m_TrackBoneToFloorOffset * Vector3.down;
        }
    }

    private Quaternion GetFXRotation()
    {
        if(m_TrackWheels.Count == 0)
        {
            return Quaternion.identity;
        }

        Vector3 lWheelAxe = m_TrackWheels[0].m_Wheel.rotation * m_TrackWheels[0].m_RotAxis;
        Vector3 lCross = Vector3.Cross(lWheelAxe, Vector3.up);
        return Quaternion.LookRotation(lCross);
    }

    /// <summary>
    /// Eases from zero up to aSpeed over aEaseInDuration; m_FXSpawner must be assigned, because it
    /// is used without a check.
    /// </summary>
    public void ApplyForcedRotation(float aEaseInDuration, float aSpeed)
    {
        Vector3 lEndForce = new Vector3(aSpeed,  0,  0);
        m_ForcedRotateEaseFct = Interpolate.NewEase(Interpolate.Ease(Interpolate.EaseType.EaseInSine), Vector3.zero, lEndForce, aEaseInDuration);
        m_ForceRotation = true;
        //display FX add the same way as trails in JUICE PFEMITTER
        m_FXSpawner.StartForceRotation();
    }

    public void StopForcedRotation(float aEaseOutDuration)
    {
        if (m_ForceRotation == false)
        {
            return;
        }

        // Eases down from the last speed the current sequence produced, so stopping mid ease-in
        // doesn't jump; ComputeTravelledDistance clears the flag when zero is reached.
        Vector3 lCurForce = m_ForcedRotateEaseFct.Current != null ? (Vector3)m_ForcedRotateEaseFct.Current : Vector3.zero;
        m_ForcedRotateEaseFct = Interpolate.NewEase(Interpolate.Ease(Interpolate.EaseType.EaseOutSine), lCurForce, Vector3.zero, aEaseOutDuration);
        //remove the FX add the same way as trails in JUICE PFEMITTER
        m_FXSpawner.StopForceRotation();
    }
}
