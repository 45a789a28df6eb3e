/*
 * Exposes live tuning of the camera through the CheatModule singleton. Start registers numeric
 * entries for position, Euler rotation and field of view. When the matching components sit on the
 * same GameObject, it also registers entries for the MakeScreenColliders distances and the
 * DollyCamera and HorizontalPanCamera settings. Each entry's callback writes its value straight
 * into the transform, the camera or the component field, and each handle is kept so OnDestroy can
 * unregister it.
 */
using UnityEngine;
using BelmeZa;
using System.Collections.Generic;

public class DebugCamera : MonoBehaviour
{
    /// <summary>
    /// Handles returned by AddCheat, kept only so OnDestroy can remove each one.
    /// </summary>
    private List<AbstractCheat> m_Cheats;
    private Transform m_Transform;

    /// <summary>
    /// Last Euler angles set through the cheats. Each axis callback changes one component and
    /// rebuilds the whole rotation, so the other two keep their entered values rather than being
    /// re-derived from the quaternion; rotation changes made by other components are not picked up.
    /// </summary>
    private Vector3 m_EulerRot;

    private Camera m_Camera;
    private MakeScreenColliders m_Collider;

    private DollyCamera m_Dolly;
    private HorizontalPanCamera m_Pan;

    protected void Start()
    {
        m_Cheats = new List<AbstractCheat>();
        m_Transform = this.transform;

        // Captured once, as the starting values of the three rotation entries.
        m_EulerRot = m_Transform.rotation.eulerAngles;

        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Pos - X", OnSetPosX, m_Transform.position.x, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Pos - Y", OnSetPosY, m_Transform.position.y, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Pos - Z", OnSetPosZ, m_Transform.position.z, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Ori - Pitch", OnSetPitch, m_EulerRot.x, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Ori - Yaw", OnSetYaw, m_EulerRot.y, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Ori - Roll", OnSetRoll, m_EulerRot.z, 1f)));
        m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera FOV", OnSetFOV, this.camera.fieldOfView, 1f)));

        // Collider, dolly and pan entries are registered only when their component is found, which
        // is what lets the dolly and pan callbacks use m_Dolly and m_Pan without a null check.
        m_Collider = this.GetComponent<MakeScreenColliders>();
        if (m_Collider != null)
        {
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Collider - Front collider distance", OnSetFrontCollider, m_Collider.m_FrontDistance, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.DebugCamera, CheatNumericValue.Create("Camera Collider - Back collider distance", OnSetBackCollider, m_Collider.m_BackDistance, 1f)));
        }

        m_Dolly = this.GetComponent<DollyCamera>();
        if (m_Dolly != null)
        {
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatToggle.Create("Enable Camera Dolly", OnEnableDolly, m_Dolly.enabled)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatNumericValue.Create("Dolly out max value (< 0.0)", OnSetDollyOutMax, m_Dolly.m_DollyOutMax, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatNumericValue.Create("Dolly in speed (> 0.0).", OnSetDollyInSpeed, m_Dolly.m_DollyInSpeed, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatNumericValue.Create("Dolly out speed (> 0.0)", OnSetDollyOutSpeed, m_Dolly.m_DollyOutSpeed, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatNumericValue.Create("Delay before starting moving back to init pos (>= 0.0 in second)", OnSetDelayBeforeDollyIn, m_Dolly.m_DelayBeforeDollyIn, 0.1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraDolly, CheatNumericValue.Create("Screen limit x to consider obj outside([0, 1], equivalent to a screen %)", OnSetDollyScreenLimitX, m_Dolly.m_XScreenLimits, 0.1f)));
        }

        m_Pan = this.GetComponent<HorizontalPanCamera>();
        if (m_Pan != null)
        {
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraPan, CheatToggle.Create("Enable Camera panning", OnEnablePan, m_Pan.enabled)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraPan, CheatNumericValue.Create("Max pan angle", OnSetPanMaxAngle, m_Pan.m_PanMaxAngle, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraPan, CheatNumericValue.Create("Pan speed", OnSetPanSpeed, m_Pan.m_PanSpeed, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraPan, CheatNumericValue.Create("Pan back to center speed", OnSetPanBackSpeed, m_Pan.m_PanBackToCenterSpeed, 1f)));
            m_Cheats.Add(MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.CameraPan, CheatNumericValue.Create("Screen limit x to consider obj outside([0, 1], equivalent to a screen %)", OnSetPanScreenLimitX, m_Pan.m_ScreenLimitX, 0.1f)));
        }
    }

    /// <summary>
    /// Disabling DollyCamera puts the camera back at the pose it captured in its OnEnable, and
    /// enabling it again captures the current pose as the new start.
    /// </summary>
    private void OnEnableDolly(bool aIsActive)
    {
        m_Dolly.enabled = aIsActive;
    }

    /// <summary>
    /// Stored as given; DollyCamera clamps its wanted dolly between this value and 0.
    /// </summary>
    private void OnSetDollyOutMax(float aInputValue)
    {
        m_Dolly.m_DollyOutMax = aInputValue;
    }

    /// <summary>
    /// DollyCamera uses the absolute value of both speeds, so a negative entry acts like a positive
    /// one.
    /// </summary>
    private void OnSetDollyInSpeed(float aInputValue)
    {
        m_Dolly.m_DollyInSpeed = aInputValue;
    }

    private void OnSetDollyOutSpeed(float aInputValue)
    {
        m_Dolly.m_DollyOutSpeed = aInputValue;
    }

    private void OnSetDelayBeforeDollyIn(float aInputValue)
    {
        m_Dolly.m_DelayBeforeDollyIn = aInputValue;
    }

    /// <summary>
    /// DollyCamera folds this into a cached tangent that is recomputed only when the screen size
    /// changes, so a new value takes effect after a resolution change.
    /// </summary>
    private void OnSetDollyScreenLimitX(float aInputValue)
    {
        m_Dolly.m_XScreenLimits = aInputValue;
    }

    /// <summary>
    /// Disabling HorizontalPanCamera restores its initial rotation, and re-enabling it takes the
    /// current rotation as the new initial one.
    /// </summary>
    private void OnEnablePan(bool aIsActive)
    {
        m_Pan.enabled = aIsActive;
    }

    private void OnSetPanMaxAngle(float aInputValue)
    {
        m_Pan.m_PanMaxAngle = aInputValue;
    }

    private void OnSetPanSpeed(float aInputValue)
    {
        m_Pan.m_PanSpeed = aInputValue;
    }

    private void OnSetPanBackSpeed(float aInputValue)
    {
        m_Pan.m_PanBackToCenterSpeed = aInputValue;
    }

    private void OnSetPanScreenLimitX(float aInputValue)
    {
        m_Pan.m_ScreenLimitX = aInputValue;
    }

    /// <summary>
    /// Keeps 0 &lt; front &lt; back: with back at 10, an input of 5 is stored, while 12, 10 or -1
    /// is ignored without notice.
    /// </summary>
    private void OnSetFrontCollider(float aInputValue)
    {
        if ((m_Collider != null) && (aInputValue > 0.0f) && (m_Collider.m_BackDistance > aInputValue))
        {
            m_Collider.m_FrontDistance = aInputValue;
        }
    }

    /// <summary>
    /// Mirror of the front rule: the new back distance must be positive and greater than the
    /// current front distance.
    /// </summary>
    private void OnSetBackCollider(float aInputValue)
    {
        if ((m_Collider != null) && (aInputValue > 0.0f) && (m_Collider.m_FrontDistance < aInputValue))
        {
            m_Collider.m_BackDistance = aInputValue;
        }
    }

    /// <summary>
    /// Removal is skipped once the CheatModule singleton no longer exists.
    /// </summary>
    protected void OnDestroy()
    {
        if (MonoSingleton<CheatModule>.IsInstantiated)
        {
            for (int i = 0; i < m_Cheats.Count; ++i)
            {
                MonoSingleton<CheatModule>.Instance.RemoveCheat(m_Cheats[i]);
            }
        }
    }

    /// <summary>
    /// Transform.position returns a copy, so one component is changed on a local and the whole
    /// vector is written back. An enabled DollyCamera rewrites the position on every OnPreCull, so
    /// these edits do not stay.
    /// </summary>
    private void OnSetPosX(float aInputValue)
    {
        Vector3 pos = m_Transform.position;
        pos.x = aInputValue;
        m_Transform.position = pos;
    }

    private void OnSetPosY(float aInputValue)
    {
        Vector3 pos = m_Transform.position;
        pos.y = aInputValue;
        m_Transform.position = pos;
    }

    private void OnSetPosZ(float aInputValue)
    {
        Vector3 pos = m_Transform.position;
        pos.z = aInputValue;
        m_Transform.position = pos;
    }

    /// <summary>
    /// An enabled HorizontalPanCamera resets the rotation on every OnPreCull, so rotation edits
    /// made here do not persist.
    /// </summary>
    private void OnSetPitch(float aInputValue)
    {
        m_EulerRot.x = aInputValue;
        m_Transform.rotation = Quaternion.Euler(m_EulerRot);
    }

    private void OnSetYaw(float aInputValue)
    {
        m_EulerRot.y = aInputValue;
        m_Transform.rotation = Quaternion.Euler(m_EulerRot);
    }

    private void OnSetRoll(float aInputValue)
    {
        m_EulerRot.z = aInputValue;
        m_Transform.rotation = Quaternion.Euler(m_EulerRot);
    }

    /// <summary>
    /// Zero and negative values are ignored and the current field of view is kept.
    /// </summary>
    private void OnSetFOV(float aInputValue)
    {
        if (aInputValue > 0.0f)
        {
            this.camera.fieldOfView = aInputValue;
        }
    }
}
