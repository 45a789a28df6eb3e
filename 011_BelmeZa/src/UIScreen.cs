namespace BelmeZa
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Base of every screen and popup view that the ScreenManager shows: InitInfos gets the infos of the show
    /// call, m_DefaultLayer is the layer the screen goes on (the one it was shown on once shown), and
    /// m_ScreenCameras are its cameras. When it is destroyed the ScreenManager lets go of it.
    /// </summary>
    public class UIScreen : MonoBehaviour
    {
        public ScreenManager.Layer m_DefaultLayer;
        public List<Camera> m_ScreenCameras = new List<Camera>();

        public virtual void InitInfos(object aInfos)
        {
        }

        protected virtual void OnDestroy()
        {
            if (ScreenManager.IsInstantiated)
            {
                ScreenManager.Instance.ScreenDestroyed(this);
            }
        }
    }
}
