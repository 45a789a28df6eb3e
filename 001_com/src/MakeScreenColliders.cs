/*
 * Each frame, fits six objects to the main camera's view between two distances: front and back sit
 * on the two view slices, and top, bottom, left and right lie along the sides between them. Side
 * objects are pushed 0.6 units outward along the camera's axes. GetCorners gives the four view
 * corners at a distance; both sets are drawn as debug markers, blue at the front distance and red
 * at the back.
 */
using UnityEngine;

public class MakeScreenColliders : MonoBehaviour
{
    [Range(0, 1000)]
    public float m_FrontDistance = 1f;
    [Range(0, 1000)]
    public float m_BackDistance = 1f;
    public GameObject m_Front;
    public GameObject m_Back;
    public GameObject m_Top;
    public GameObject m_Bottom;
    public GameObject m_Left;
    public GameObject m_Right;


    void Update()
    {
        // Corners of the view slice at the front distance.
        Vector3[] corners = new Vector3[(int)ScreenPoint.Count];

        GetCorners(Camera.main, m_FrontDistance, ref corners);
        for (int i = 0; i < corners.Length; i++)
        {
            DrawUtil.DrawPos(corners[i], Color.blue, 0f, 0.5f);
        }

        Vector3[] corners2 = new Vector3[(int)ScreenPoint.Count];
        GetCorners(Camera.main, m_BackDistance, ref corners2);
        for (int i = 0; i < corners2.Length; i++)
        {
            DrawUtil.DrawPos(corners2[i], Color.red, 0f, 0.5f);
        }

        Vector3 eulerRotation = Camera.main.transform.rotation.eulerAngles;

        // Width and height are taken from the back slice and reused for the front, top, bottom and
        // side objects.
        float newWidth = (corners2[(int)ScreenPoint.TopLeft] - corners2[(int)ScreenPoint.TopRight]).magnitude;
        float newHeight = (corners2[(int)ScreenPoint.TopLeft] - corners2[(int)ScreenPoint.BottomLeft]).magnitude;

        // The front object gets a tenth of the back slice's size on X and Z and an extra 90
        // degrees about X, so its local Y axis points along the view.
        m_Front.transform.localScale = new Vector3(newWidth / 10f, 1, newHeight / 10f);

        Vector3 center = Camera.main.transform.position;

        center += m_FrontDistance * Camera.main.transform.forward;

        m_Front.transform.position = center;
        m_Front.transform.rotation = Quaternion.Euler(90f + eulerRotation.x, eulerRotation.y, eulerRotation.z);

        m_Back.transform.localScale = new Vector3(newWidth, newHeight, 1);
        center = Camera.main.transform.position;
        center += m_BackDistance * Camera.main.transform.forward;

        m_Back.transform.position = center;
        m_Back.transform.rotation = Quaternion.Euler(eulerRotation.x, eulerRotation.y, eulerRotation.z);

        newWidth = (corners2[(int)ScreenPoint.TopLeft] - corners2[(int)ScreenPoint.TopRight]).magnitude;

        // Depth between the two slices, measured along the top-centre edge of the view.
        float deltaDistance = (Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, m_FrontDistance) ) - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, m_BackDistance))).magnitude;

        m_Top.transform.localScale = new Vector3(newWidth, 1, deltaDistance);

        // Centred at the midpoint distance: with front 1 and back 5, (5 - 1) * 0.5 + 1 = 3.
        center = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, (m_BackDistance - m_FrontDistance) * 0.5f + m_FrontDistance) );

        center += 0.6f * Camera.main.transform.up;

        m_Top.transform.position = center;

        float halfFov = Camera.main.fieldOfView * 0.5f;
        // Tilting by half the vertical field of view lines the top object up with the sloping top
        // edge of the view; the bottom uses +halfFov for the opposite slope.
        m_Top.transform.rotation = Quaternion.Euler(-halfFov + eulerRotation.x, eulerRotation.y, eulerRotation.z);

        m_Bottom.transform.localScale = new Vector3(newWidth, 1, deltaDistance);
        center = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, (m_BackDistance - m_FrontDistance) * 0.5f + m_FrontDistance));

        center -= 0.6f * Camera.main.transform.up;

        m_Bottom.transform.position  = center;
        m_Bottom.transform.rotation = Quaternion.Euler(halfFov + eulerRotation.x, eulerRotation.y, eulerRotation.z);
        newHeight = (corners2[(int)ScreenPoint.TopLeft] - corners2[(int)ScreenPoint.BottomLeft]).magnitude;

        // Side depth is the distance between the front and back top-left corners.
        deltaDistance = (corners[(int)ScreenPoint.TopLeft] - corners2[(int)ScreenPoint.TopLeft]).magnitude;


        m_Left.transform.localScale = new Vector3(1, newHeight, deltaDistance);

        center = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, (m_BackDistance - m_FrontDistance) * 0.5f + m_FrontDistance)  );

        center -= 0.6f * Camera.main.transform.right;

        m_Left.transform.position = center;
        float halfFovH = GetHorizFOV() * 0.5f;

        // The rotation is reset, the camera's Euler angles applied, then the object is turned in
        // its own space by half the horizontal field of view.
        m_Left.transform.rotation =  Quaternion.identity;
        m_Left.transform.Rotate(eulerRotation);
        m_Left.transform.Rotate(0, -halfFovH, 0, Space.Self);


        m_Right.transform.localScale = new Vector3(1, newHeight, deltaDistance);
        center = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, (m_BackDistance - m_FrontDistance) * 0.5f + m_FrontDistance) );

        center += 0.6f * Camera.main.transform.right;

        m_Right.transform.position = center;

        m_Right.transform.rotation = Quaternion.identity;
        m_Right.transform.Rotate(eulerRotation);
        m_Right.transform.Rotate(0, halfFovH, 0, Space.Self);

    }


    /// <summary>
    /// Uses the camera on this GameObject: horizontal = 2 * atan(tan(vertical / 2) * aspect); for
    /// 60 degrees at 16:9, tan 30 ≈ 0.577 * 1.778 ≈ 1.026, atan ≈ 45.7, giving about 91.5 degrees.
    /// </summary>
    float GetHorizFOV()
    {
        float vfovInRad = camera.fieldOfView * Mathf.Deg2Rad;
        float hfovInRad = Mathf.Atan(Mathf.Tan(vfovInRad * 0.5f) * camera.aspect) * 2;
        return hfovInRad * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Values index the corner arrays; Count is their length.
    /// </summary>
    enum ScreenPoint 
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottimRight,
        Count
    };
    

    /// <summary>
    /// Resizes the array to four entries so any length can be passed, then maps the viewport
    /// corners (0,1), (1,1), (0,0) and (1,0) at the given distance from the camera into world
    /// space.
    /// </summary>
    public static void GetCorners(Camera camera, float distance, ref Vector3[] corners)
    {
        System.Array.Resize(ref corners, (int)ScreenPoint.Count);
        corners[(int)ScreenPoint.TopLeft] = camera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, distance));
        corners[(int)ScreenPoint.TopRight] = camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, distance));
        corners[(int)ScreenPoint.BottomLeft] = camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, distance));
        corners[(int)ScreenPoint.BottimRight] = camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, distance));
    }

}
