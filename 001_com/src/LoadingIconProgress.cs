/*
 * Holds a progress value, 1 until set, that LoadingUIScreen writes and reads; SetProgression
 * stores the value as given, without clamping.
 */
using UnityEngine;

public class LoadingIconProgress : MonoBehaviour
{
    #region Attributes
    private float m_Progression = 1f;
    #endregion
    #region Getter/Setter
    public float Progression {
        get { return m_Progression; }
    }
    #endregion
    #region Method
    public void SetProgression(float aProgression)
    {
        m_Progression = aProgression;
    }

    #endregion
}
