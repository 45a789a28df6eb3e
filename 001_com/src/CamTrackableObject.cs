/*
 * Registers this GameObject as a tracked target with the DollyCamera and HorizontalPanCamera on
 * the main camera while enabled, and unregisters it when disabled; either component may be
 * missing, and nothing happens without a main camera.
 */
using UnityEngine;

public class CamTrackableObject : MonoBehaviour 
{
    private void OnEnable()
    {
        if (Camera.main == null)
        {
            return;
        }

        DollyCamera dolly = Camera.main.GetComponent<DollyCamera>();
        HorizontalPanCamera pan = Camera.main.GetComponent<HorizontalPanCamera>();

        if (dolly != null)
        {
            // AddTrackedObj ignores an object already in its list, so enabling again never adds a
            // duplicate.
            dolly.AddTrackedObj(this.gameObject);
        }

        if (pan != null)
        {
            pan.AddTrackedObj(this.gameObject);
        }
    }

    private void OnDisable()
    {
        if (Camera.main == null)
        {
            return;
        }

        DollyCamera dolly = Camera.main.GetComponent<DollyCamera>();
        HorizontalPanCamera pan = Camera.main.GetComponent<HorizontalPanCamera>();

        if (dolly != null)
        {
            dolly.RemoveTrackedObj(this.gameObject);
        }

        if (pan != null)
        {
            pan.RemoveTrackedObj(this.gameObject);
        }
    }
}
