/*
 * Pulls the camera back along its initial horizontal forward until every tracked object fits
 * inside a reduced frustum, then eases it back to its start. Each OnPreCull asks the
 * HorizontalPanCamera on the same GameObject whether panning alone frames everything. If it does,
 * the dolly returns toward 0 after a delay. If not, the delay is refilled and the dolly moves
 * toward a distance computed from the pan's wanted orientation. The position is then rebuilt from
 * the pose captured in OnEnable, and OnDisable restores that pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class DollyCamera : MonoBehaviour 
{
    private HorizontalPanCamera m_PanCam;

    private Camera m_Cam;
    private Transform m_Transform;
    private List<GameObject> m_TrackedObj = new List<GameObject>();

    private Vector3 m_InitPos;
    private Quaternion m_InitRot;

    private float m_TimerBeforeDollyIn;
    /// <summary>
    /// Offset along the flattened initial forward, never above 0; for example, -2 puts the camera 2
    /// units behind its start.
    /// </summary>
    private float m_CurrentDolly; //(< 0 for dolly out, 0 for nothing)
    public float m_DollyOutMax = -5f;
    public float m_DollyInSpeed = 5f;
    public float m_DollyOutSpeed = 10f;
    public float m_DelayBeforeDollyIn = 5f;
    public float m_XScreenLimits = .9f;
    public float m_YScreenLimits = 0.9f;

    /// <summary>
    /// Cotangents of the reduced half-angles, cached by ComputeTanTheta.
    /// </summary>
    private float m_TanThetaHoriz;
    private float m_TanThetaVert;

    private Vector2 m_ScreenSize = Vector2.zero;

    void OnEnable()
    {
        m_Cam = this.camera;
        m_Transform = this.transform;

        m_InitPos = m_Transform.position;
        m_InitRot = m_Transform.rotation;

        m_CurrentDolly = 0f;
        m_TimerBeforeDollyIn = 0f;
        m_PanCam = this.GetComponent<HorizontalPanCamera>();
    }

    void OnDisable()
    {
        m_Transform.position = m_InitPos;
        m_Transform.rotation = m_InitRot;
    }

    private void OnDestroy()
    {
        m_TrackedObj.Clear();
    }

    void OnPreCull()
    {
        if (CanPanCamFrame())
        {
            DollyToInitPos();
        }
        else
        {
            // Without a pan camera CanPanCamFrame is false, so this branch runs every frame and
            // the dolly simply follows the computed value.
            m_TimerBeforeDollyIn = m_DelayBeforeDollyIn;
            MoveToWantedDolly(ComputeWantedDolly());
        }

        UpdateCameraDolly();
    }

    private void DollyToInitPos()
    {
        if (m_CurrentDolly != 0.0f)
        {
            // The timer counts down only while the camera is dollied out, and it is refilled on
            // each frame the pan cannot frame.
            if (m_TimerBeforeDollyIn > 0)
            {
                m_TimerBeforeDollyIn -= Time.deltaTime;
                return;
            }

            m_CurrentDolly += Mathf.Abs(m_DollyInSpeed) * Time.deltaTime;
            m_CurrentDolly = Mathf.Min(m_CurrentDolly, 0.0f);
        }
    }

    private float ComputeWantedDolly()
    {
        Vector3 camRight, camUp, camForward;
        GetCamRightUpAndForward(out camRight, out camUp, out camForward);

        float dollyDist;
        float horizDolly;
        float vertDolly;
        float wantedDolly = 0f;

        ComputeTanTheta();

        // Starting from 0 means objects already inside never ask for a forward move; with no
        // tracked objects the result is 0.
        for (int i = 0; i < m_TrackedObj.Count; i++)
        {
            horizDolly = ComputeHorizDolly(camRight, camForward, m_TrackedObj[i].transform.position);
            vertDolly = ComputeVertDolly(camUp, camForward, m_TrackedObj[i].transform.position);

            dollyDist = Mathf.Max(horizDolly, vertDolly);
            
            if (dollyDist > wantedDolly)
            {
                wantedDolly = dollyDist;
            }
        }

        // Retreat distances become negative dolly values before the clamp.
        wantedDolly *= -1f;
        wantedDolly = Mathf.Clamp(wantedDolly, m_DollyOutMax, 0f);

        return wantedDolly;
    }

    /// <summary>
    /// Gives the retreat needed for the object's lateral offset to fit the reduced half-angle. At a
    /// half FOV of 45° and a limit of 0.9, cot 40.5° ≈ 1.17, so an object 4 right and 3 ahead needs
    /// 4 × 1.17 − 3 ≈ 1.68 back. Negative results mean the object already fits.
    /// </summary>
    private float ComputeHorizDolly(Vector3 aCamRight, Vector3 aCamForward, Vector3 aObjPos)
    {
        Vector3 objPos = aObjPos;
        objPos.y = m_InitPos.y;
        Vector3 initToObj = objPos - m_InitPos;

        float offsetRight = Mathf.Abs(Vector3.Dot(initToObj, aCamRight));
        float offsetForward = Vector3.Dot(initToObj, aCamForward);

        float offsetFrustum = offsetRight * m_TanThetaHoriz;

        return offsetFrustum - offsetForward;
    }

    private float ComputeVertDolly(Vector3 aCamUp, Vector3 aCamForward, Vector3 aObjPos)
    {
        // Vertical counterpart: the height offset along camera up is set against the reduced
        // vertical half-angle, with the object's x replaced by the start x.
        Vector3 objPos = aObjPos;
        objPos.x = m_InitPos.x;
        Vector3 initToObj = objPos - m_InitPos;

        float offsetUp = Mathf.Abs(Vector3.Dot(initToObj, aCamUp));
        float offsetForward = Vector3.Dot(initToObj, aCamForward);

        float offsetFrustum = offsetUp * m_TanThetaVert;

        return offsetFrustum - offsetForward;
    }

    private void MoveToWantedDolly(float aWantedDolly)
    {
        if (aWantedDolly == m_CurrentDolly)
        {
            return;
        }

        // Moving toward 0 uses the in speed and moving away uses the out speed. Each step stops at
        // the target, so it never overshoots; out speed 10 at dt 0.016 moves 0.16 per frame.
        float sign = Mathf.Sign(aWantedDolly - m_CurrentDolly);
        if (sign > 0.0f)
        {
            m_CurrentDolly += Mathf.Abs(m_DollyInSpeed) * Time.deltaTime;
            m_CurrentDolly = Mathf.Min(m_CurrentDolly, aWantedDolly);
        }
        else
        {
            m_CurrentDolly -= Mathf.Abs(m_DollyOutSpeed) * Time.deltaTime;
            m_CurrentDolly = Mathf.Max(aWantedDolly, m_CurrentDolly);
        }
    }

    private void GetCamRightUpAndForward(out Vector3 aCamRight, out Vector3 aCamUp, out Vector3 aCamForward)
    {
        if (m_PanCam == null)
        {
            aCamRight = this.camera.transform.right;
            aCamUp = this.camera.transform.up;
            aCamForward = this.camera.transform.forward;
        }
        else
        {
            // Axes come from where the pan is heading rather than from its current rotation.
            Quaternion wantedRot = m_PanCam.WantedOri;
            aCamRight = wantedRot * Vector3.right;
            aCamUp = wantedRot * Vector3.up;
            aCamForward = wantedRot * Vector3.forward;
        }
     }

    private void ComputeTanTheta()
    {
        Vector2 wantedScreenSize = new Vector2(Screen.width, Screen.height);
        // Recomputed only on a screen size change, so later FOV or limit edits apply only then;
        // the zero starting size forces the first computation.
        if (m_ScreenSize != wantedScreenSize)
        {
            m_ScreenSize = wantedScreenSize;
            m_TanThetaHoriz = Mathf.Tan(Mathf.Deg2Rad * (90.0f - CameraUtil.GetHalfHorizFOV(m_Cam) * m_XScreenLimits));
            m_TanThetaVert = Mathf.Tan(Mathf.Deg2Rad * (90.0f - m_Cam.fieldOfView * 0.5f * m_YScreenLimits));
        }
    }

    private void UpdateCameraDolly()
    {
        Vector3 camFwd = m_InitRot * Vector3.forward;
        // Flattened so the dolly never changes the camera height.
        camFwd.y = 0f;
        camFwd.Normalize();

        Vector3 dollyOffset = m_CurrentDolly * camFwd;
        m_Transform.position = m_InitPos + dollyOffset;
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

    private bool CanPanCamFrame()
    {
        if (m_PanCam != null)
        {
            return m_PanCam.CanFrame;
        }

        return false;
    }
}
