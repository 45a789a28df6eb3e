/*
 * Derives a camera's horizontal field of view in degrees from its vertical one and aspect, as
 * 2·atan(tan(v/2)·aspect); 60° at 16:9 gives about 91.5°.
 */
using UnityEngine;

public static class CameraUtil
{
    public static float GetHorizFOV(Camera aCam)
    {
        float vertFov = aCam.fieldOfView * Mathf.Deg2Rad;
        float vertHalfFov = Mathf.Tan(vertFov * 0.5f);
        float horizHalfFov = Mathf.Atan(vertHalfFov * aCam.aspect);
        float horizFov = horizHalfFov * 2f;
        return horizFov * Mathf.Rad2Deg;
    }

    public static float GetHalfHorizFOV(Camera aCam)
    {
        return GetHorizFOV(aCam) * 0.5f;
    }
}
