/*
 * Holds one camera shake's parameters as a serializable struct whose Inspector tooltips give the
 * units, and builds one from a TCameraShake template. ParseFromTemplate only copies values. The
 * three position and three rotation amplitude values become the x, y and z of two vectors, and the
 * durations, period, local-space flag and priority are taken unchanged.
 */
using UnityEngine;

[System.Serializable]
public struct ShakeData
{
    [Tooltip("Shake position amplitude (X, Y, Z) (m)")]
    public Vector3 m_PosAmplitude;
    [Tooltip("Shake rotation amplitude (pitch, roll, yaw) (degree)")]
    public Vector3 m_RotAmplitude;
    [Tooltip("Shake duration (s)")]
    public float m_ShakeDuration;
    [Tooltip("Ease-in duration (s)")]
    public float m_EaseInDuration;
    [Tooltip("Ease-Out duration (s)")]
    public float m_EaseOutDuration;
    [Tooltip("Shake applied in local space?")]
    public bool m_LocalShake;
    [Tooltip("Pulsing shake length (duration of one (1) pulse, in seconds. Set to 0 for constant shake)")]
    public float m_ShakePeriod;
    [Tooltip("Priority (highest number is the one to shake)")]
    public float m_Priority;

    /// <summary>
    /// Gets the data from a template TCameraShake.
    /// </summary>
    /// <returns>Shake data.</returns>
    /// <param name="cameraShakeInfo">Camera shake info.</param>
    internal static ShakeData ParseFromTemplate(com.garrarel.dinotrux.camera.TCameraShake cameraShakeInfo)
    {
        // No validation or unit conversion happens here, so a zero period or a negative duration
        // in the template reaches the shake data as it is.
        return new ShakeData()
        {
            m_PosAmplitude = new Vector3(cameraShakeInfo.ampliturePositionX, cameraShakeInfo.ampliturePositionY, cameraShakeInfo.ampliturePositionZ),
            m_RotAmplitude = new Vector3(cameraShakeInfo.amplitureRotationX, cameraShakeInfo.amplitureRotationY, cameraShakeInfo.amplitureRotationZ),
            m_ShakeDuration = cameraShakeInfo.shakeDuration,
            m_EaseInDuration = cameraShakeInfo.easeInDuration,
            m_EaseOutDuration = cameraShakeInfo.easeOutDuration,
            m_LocalShake = cameraShakeInfo.localShake,
            m_ShakePeriod = cameraShakeInfo.shakePeriod,
            m_Priority = cameraShakeInfo.priority
        };
    }
}
