/// <summary>
/// Shakes this object's transform by applying random position and rotation offsets around a
/// captured rest pose, scaled by an envelope of ease-in, full strength and ease-out plus an
/// optional sine pulse. CustomShake starts a shake: it stores the ShakeData, sets m_Timer to the
/// total duration and captures the pose in local or world space. Unity calls OnPreCull before a
/// camera culls the scene; here it counts m_Timer down, writes a fresh offset pose from the
/// captured one each call, and restores that pose when the timer runs out. The ratio helpers derive
/// elapsed time from the countdown.
/// </summary>
public class Shaker : UnityEngine.MonoBehaviour {
    private ShakeData m_CurShakeData;

    private float m_Timer;

    private bool m_IsShaking;

    private UnityEngine.Vector3 m_InitPos;

    private UnityEngine.Quaternion m_InitRot;

    private UnityEngine.Transform m_Transform;
    public Shaker() {
    }
    public bool IsShaking {
        get {
            return m_IsShaking;
        }
    }
    private void Awake() {
        m_Transform = base.transform;
    }
    private void OnPreCull() {
        if (m_IsShaking) {
            m_Timer -= UnityEngine.Time.deltaTime;
            // Restore in the same space the pose was captured in, then clear the stored pose so
            // the next shake captures its own.
            if (m_Timer <= 0d) {
                if (m_CurShakeData.m_LocalShake) {
                    m_Transform.localPosition = m_InitPos;
                    m_Transform.localRotation = m_InitRot;
                } else {
                    m_Transform.position = m_InitPos;
                    m_Transform.rotation = m_InitRot;
                }
                m_InitPos = UnityEngine.Vector3.zero;
                m_InitRot = UnityEngine.Quaternion.identity;
                m_IsShaking = false;
            } else {
                // Both ratios scale every axis, so offsets are zero at the very start of an
                // ease-in and at each pulse boundary.
                float easeRatio = ComputeEaseRatio();
                float pulseRatio = ComputePulseRatio();
                float offsetX = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.x, m_CurShakeData.m_PosAmplitude.x) * easeRatio * pulseRatio;
                float offsetY = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.y, m_CurShakeData.m_PosAmplitude.y) * easeRatio * pulseRatio;
                float offsetZ = UnityEngine.Random.Range(-m_CurShakeData.m_PosAmplitude.z, m_CurShakeData.m_PosAmplitude.z) * easeRatio * pulseRatio;
                float angleX = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.x, m_CurShakeData.m_RotAmplitude.x) * easeRatio * pulseRatio;
                float angleY = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.y, m_CurShakeData.m_RotAmplitude.y) * easeRatio * pulseRatio;
                float angleZ = UnityEngine.Random.Range(-m_CurShakeData.m_RotAmplitude.z, m_CurShakeData.m_RotAmplitude.z) * easeRatio * pulseRatio;
                // Position offsets follow the captured rotation's right, up and forward axes.
                // Resetting to the captured rotation before the Rotate calls keeps offsets from
                // piling up across frames.
                if (m_CurShakeData.m_LocalShake) {
                    UnityEngine.Vector3 axisOffset;
                    UnityEngine.Vector3 localPos = m_InitPos;
                    axisOffset = m_InitRot * UnityEngine.Vector3.right;
                    axisOffset *= offsetX;
                    localPos += axisOffset;
                    axisOffset = m_InitRot * UnityEngine.Vector3.up;
                    axisOffset *= offsetY;
                    localPos += axisOffset;
                    axisOffset = m_InitRot * UnityEngine.Vector3.forward;
                    axisOffset *= offsetZ;
                    localPos += axisOffset;
                    m_Transform.localPosition = localPos;
                    m_Transform.localRotation = m_InitRot;
                    m_Transform.Rotate(UnityEngine.Vector3.right, angleX, UnityEngine.Space.Self);
                    m_Transform.Rotate(UnityEngine.Vector3.forward, angleZ, UnityEngine.Space.Self);
                    m_Transform.Rotate(UnityEngine.Vector3.up, angleY, UnityEngine.Space.Self);
                } else {
                    UnityEngine.Vector3 worldPos = m_InitPos;
                    worldPos.x += offsetX;
                    worldPos.y += offsetY;
                    worldPos.z += offsetZ;
                    m_Transform.position = worldPos;
                    m_Transform.rotation = m_InitRot;
                    m_Transform.Rotate(UnityEngine.Vector3.right, angleX, UnityEngine.Space.World);
                    m_Transform.Rotate(UnityEngine.Vector3.forward, angleZ, UnityEngine.Space.World);
                    m_Transform.Rotate(UnityEngine.Vector3.up, angleY, UnityEngine.Space.World);
                }
            }
        }
    }
    private float ComputeEaseRatio() {
        // m_Timer counts down from ease-in + shake + ease-out. With 1, 2 and 1: timer 3.5 gives
        // easeInElapsed 0.5 and ratio 0.25; timer 2 gives 2, so neither branch runs and the ratio
        // stays 1; timer 0.25 gives easeOutElapsed 0.75 and ratio 0.0625.
        float easeInElapsed = m_CurShakeData.m_EaseInDuration - (m_Timer - (m_CurShakeData.m_ShakeDuration + m_CurShakeData.m_EaseOutDuration));
        float easeOutElapsed = m_CurShakeData.m_EaseOutDuration - m_Timer;
        float ratio = 1f;
        if (easeInElapsed < m_CurShakeData.m_EaseInDuration) {
            ratio = EaseIn(easeInElapsed / m_CurShakeData.m_EaseInDuration);
        } else if (easeOutElapsed >= 0f && easeOutElapsed < m_CurShakeData.m_EaseOutDuration) {
            ratio = EaseOut(easeOutElapsed / m_CurShakeData.m_EaseOutDuration);
        }
        return ratio;
    }
    private float ComputePulseRatio() {
        float ratio = 1f;
        if (m_CurShakeData.m_ShakePeriod > 0f) {
            float totalDuration = m_CurShakeData.m_EaseInDuration + m_CurShakeData.m_EaseOutDuration + m_CurShakeData.m_ShakeDuration;
            // Elapsed time within the current period, scaled to 0..pi, so the sine rises from 0 to
            // 1 and back each period and is never negative. Period 0.5 at elapsed 0.125 gives
            // sin(pi/4), about 0.707.
            ratio = ((totalDuration - m_Timer) % m_CurShakeData.m_ShakePeriod / m_CurShakeData.m_ShakePeriod) * 3.1415927f;
            ratio = UnityEngine.Mathf.Sin(ratio);
        }
        return ratio;
    }
    /// <summary>
    /// Input is clamped to 0..1; the curve rises quadratically from 0 to 1.
    /// </summary>
    private float EaseIn(float aPercentage) {
        float t = UnityEngine.Mathf.Clamp01(aPercentage);
        return t * t;
    }
    /// <summary>
    /// Falls quadratically from 1 at input 0 to 0 at input 1.
    /// </summary>
    private float EaseOut(float aPercentage) {
        float t = 1f - UnityEngine.Mathf.Clamp01(aPercentage);
        return t * t;
    }
    /// <summary>
    /// A running shake is replaced only by strictly higher priority; equal priority is ignored. The
    /// return is true whenever a shake is active afterward, including when the new one was
    /// rejected.
    /// </summary>
    public bool CustomShake(ShakeData aShakeData) {
        if (!m_IsShaking || m_CurShakeData.m_Priority < aShakeData.m_Priority) {
            m_CurShakeData = aShakeData;
            m_Timer = m_CurShakeData.m_ShakeDuration + m_CurShakeData.m_EaseInDuration + m_CurShakeData.m_EaseOutDuration;
            if (m_CurShakeData.m_LocalShake) {
                m_InitPos = m_Transform.localPosition;
                m_InitRot = m_Transform.localRotation;
            } else {
                m_InitPos = m_Transform.position;
                m_InitRot = m_Transform.rotation;
            }
            m_IsShaking = true;
        }
        return m_IsShaking;
    }
    /// <summary>
    /// Converts the template and discards the accept result.
    /// </summary>
    internal void CustomShake(com.garrarel.dinotrux.camera.TCameraShake cameraShakeTemplate) {
        ShakeData shakeData = ShakeData.ParseFromTemplate(cameraShakeTemplate);
        CustomShake(shakeData);
    }
}
