/*
 * Turns scene fog off while this camera renders, then restores the saved setting.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FogLayer : MonoBehaviour
{
    bool revertFogState;
    void OnPreRender()
    {
        revertFogState = RenderSettings.fog;
        RenderSettings.fog = false;
    }

    void OnPostRender()
    {
        RenderSettings.fog = revertFogState;
    }
}
