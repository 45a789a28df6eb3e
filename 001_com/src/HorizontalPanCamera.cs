/*
 * Yaws the camera from its initial rotation so tracked objects stay within a fraction of its
 * horizontal view. Each OnPreCull measures each object's signed angle from the flattened initial
 * forward, seen from the start position, and sorts the angles. It then picks a wanted pan and a
 * speed, steps the current pan toward it and applies it. CanFrame ends true only when the spread
 * fits and no object is above or below the viewport; DollyCamera reads it and WantedOri.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalPanCamera : MonoBehaviour
{
    private Camera m_Cam;
    private Transform m_Transform;
    private Vector3 m_InitPos;
    private Quaternion m_InitRot;

    private Vector3 m_CamInitForward;
    private Vector3 m_CamInitRight;

    private List<GameObject> m_TrackedObj = new List<GameObject>();
    private List<float> m_ObjAngles = new List<float>();

    private float m_CurrentPan; //(< 0 for left, 0 for nothing, > 0 for right)
    private float m_WantedPan;
    private bool m_CanFrame = false;

    public float m_PanMaxAngle = 20f;
    public float m_PanSpeed = 5f;
    public float m_PanBackToCenterSpeed = 2.5f;
    public float m_ScreenLimitX = .9f;

    public bool CanFrame
    {
        get
        {
            return m_CanFrame;
        }
    }

    /// <summary>
    /// Uses the same local-up rotation as UpdateCameraPanning but with the target angle, so it
    /// shows where the camera is heading.
    /// </summary>
    public Quaternion WantedOri
    {
        get
        {
            Quaternion ori = Quaternion.AngleAxis(m_WantedPan, Vector3.up);
            ori = m_InitRot * ori;
            return ori;
        }
    }

    void OnEnable()
    {
        m_Cam = this.camera;
        m_Transform = this.transform;

        m_InitRot = m_Transform.rotation;
        m_InitPos = m_Transform.position;

        // Flattened and normalised; angles are measured from this, and their side is taken from
        // the flattened right.
        m_CamInitForward = m_InitRot * Vector3.forward;
        m_CamInitForward.y = 0;
        m_CamInitForward.Normalize();

        m_CamInitRight = m_InitRot * Vector3.right;
        m_CamInitRight.y = 0;
        m_CamInitRight.Normalize();

        m_CurrentPan = 0;
        m_WantedPan = 0;
    }

    void OnDisable()
    {
        m_Transform.rotation = m_InitRot;

        m_CurrentPan = 0f;
        m_WantedPan = 0f;
        m_CanFrame = false;
    }

    private void OnDestroy()
    {
        m_TrackedObj.Clear();
    }

    private void OnPreCull()
    {
        ComputeAndSortAngles();

        float wantedSpeed;
        if (m_ObjAngles.Count == 0)
        {
            // With no objects there is nothing to frame, so the camera returns to centre at the
            // back-to-centre speed.
            m_CanFrame = true;
            m_WantedPan = 0f;
            wantedSpeed = m_PanBackToCenterSpeed;
        }
        else
        {
            float least = m_ObjAngles[0];
            float most = m_ObjAngles[m_ObjAngles.Count - 1];
            float deltaAngle = System.Math.Abs(most - least);

            float arcFrustum = CameraUtil.GetHorizFOV(m_Cam) * m_ScreenLimitX;

            if (deltaAngle < arcFrustum)
            {
                m_CanFrame = true;

                // The extreme farther from centre decides the pan, then it is pulled in by half
                // the arc so it sits on the frustum edge. FOV 90° and limit 0.9 give an arc of
                // 81°. Angles [-10, 50] yield 50 − 40.5 = 9.5°, leaving -10 at -19.5° from the new
                // heading. Angles [5, 30] yield 0, because the pull-in never crosses centre.
                if (Mathf.Abs(least) > Mathf.Abs(most))
                {
                    m_WantedPan = least;
                }
                else
                {
                    m_WantedPan = most;
                }

                if (m_WantedPan != 0f)
                {
                    float offsetFrustum = arcFrustum * .5f;
                    if (m_WantedPan > 0f)
                    {
                        m_WantedPan -= offsetFrustum;
                        if (m_WantedPan < 0f)
                        {
                            m_WantedPan = 0f;
                        }
                    }
                    else
                    {
                        m_WantedPan += offsetFrustum;
                        if (m_WantedPan > 0f)
                        {
                            m_WantedPan = 0f;
                        }
                    }
                }

                // m_PanMaxAngle bounds the pan in both directions.
                m_WantedPan = Mathf.Clamp(m_WantedPan, -m_PanMaxAngle, m_PanMaxAngle);

                wantedSpeed = m_PanSpeed;
            }
            else
            {
                m_CanFrame = false;

                // The spread is too wide to frame, so the camera aims at the midpoint and reports
                // failure, which makes DollyCamera pull back.
                m_WantedPan = (least + most) * .5f;

                wantedSpeed = m_PanBackToCenterSpeed;
            }
        }

        PanToWanted(wantedSpeed);
        UpdateCameraPanning();
        // Runs after the rotation is applied, so the viewport test uses this frame's heading.
        CheckCanFrameVertical();
    }

    void CheckCanFrameVertical()
    {
        if (m_CanFrame)
        {
            GameObject obj;
            foreach (GameObject o in m_TrackedObj)
            {
                obj = o;

                Vector3 vp = m_Cam.WorldToViewportPoint(obj.transform.position);

                if (vp.y < 0 || vp.y > 1)
                {
                    m_CanFrame = false;
                    break;
                }
            }
        }
    }

    private void ComputeAndSortAngles()
    {
        m_ObjAngles.Clear();

        int nb = m_TrackedObj.Count;
        GameObject obj;
        for (int i = 0; i < nb; i++)
        {
            obj = m_TrackedObj[i];

            Vector3 initToObj = obj.transform.position - m_InitPos;
            
            // Vector3.Angle gives 0 to 180°. The sign of the dot with the right vector makes left
            // negative, and Mathf.Sign counts an object straight ahead as positive.
            float angle = Vector3.Angle(m_CamInitForward, initToObj) * Mathf.Sign(Vector3.Dot(initToObj, m_CamInitRight));
            m_ObjAngles.Add(angle);
        }

        m_ObjAngles.Sort();
    }

    private void PanToWanted(float aSpeed)
    {
        if (m_CurrentPan != m_WantedPan)
        {
            float signSpeed = 1f;
            if (m_CurrentPan > m_WantedPan)
            {
                signSpeed = -1f;
            }

            float deltaRestOfPan = m_WantedPan - m_CurrentPan;
            // Degrees per second; a step longer than the remaining gap snaps to the target.
            float panSpeed = signSpeed * Mathf.Abs(aSpeed) * Time.deltaTime;

            if (Mathf.Abs(panSpeed) > Mathf.Abs(deltaRestOfPan))
            {
                m_CurrentPan = m_WantedPan;
            }
            else
            {
                m_CurrentPan += panSpeed;
            }
        }
    }

    private void UpdateCameraPanning()
    {
        // Rebuilt from the initial rotation each frame, so the pan never accumulates and other
        // rotation changes are overwritten.
        m_Transform.rotation = m_InitRot;
        m_Transform.Rotate(Vector3.up, m_CurrentPan);
    }

    public void AddTrackedObj(GameObject aObj)
    {
        if (!m_TrackedObj.Contains(aObj))
        {
            m_TrackedObj.Add(aObj);
        }
    }

    public void RemoveTrackedObj(GameObject aObj)
    {
        m_TrackedObj.Remove(aObj);
    }
}
