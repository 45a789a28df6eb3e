namespace BelmeZa
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Shows the UI screens. A screen is the view prefab behind an RData: loaded from Resources, instantiated under
    /// its layer (a child object of the manager per layer) and given the infos of the show call through InitInfos.
    /// The manager keeps the shown screens, hides them (OnScreenDestroyed tells when one is gone), orders the
    /// cameras (those of the added camera holders first, then the screens' by layer, the LayerSettings id giving the
    /// order) and changes the level, with the optional m_LoadingScreen in between. It is kept across levels, and so
    /// are its screens.
    /// </summary>
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        /// <summary>
        /// A screen layer, named; layers compare by name, so a layer named in an asset is the manager's own.
        /// </summary>
        [Serializable]
        public class Layer
        {
            public string m_LayerName;
            [NonSerialized] internal Transform m_Root;
            [NonSerialized] internal int m_Order;

            public static bool operator ==(Layer aLeft, Layer aRight)
            {
                return ReferenceEquals(aLeft, null) ? ReferenceEquals(aRight, null) : aLeft.Equals(aRight);
            }

            public static bool operator !=(Layer aLeft, Layer aRight)
            {
                return !(aLeft == aRight);
            }

            public override bool Equals(object aOther)
            {
                Layer other = aOther as Layer;
                return !ReferenceEquals(other, null) && other.m_LayerName == m_LayerName;
            }

            public override int GetHashCode()
            {
                return (m_LayerName ?? string.Empty).GetHashCode();
            }
        }

        private class ShownScreen
        {
            public RData m_Data;
            public UIScreen m_Screen;
            public bool m_Hidden;
        }

        /// <summary>
        /// Layer of a screen shown with none, whose view names none either.
        /// </summary>
        public const string DEFAULT_LAYER = "Default";

        public LayerSettings m_LayerSettings;
        public RData m_LoadingScreen;

        /// <summary>
        /// Raised when a shown screen is gone (hidden or destroyed otherwise), with its RData.
        /// </summary>
        public static event Action<RData, UIScreen> OnScreenDestroyed;

        private readonly List<Layer> m_Layers = new List<Layer>();
        private readonly List<ShownScreen> m_Screens = new List<ShownScreen>();
        private readonly List<UIScreen> m_CameraHolders = new List<UIScreen>();
        private RData m_CurrentLevel;

        protected override void Init()
        {
            DontDestroyOnLoad(gameObject);
        }

        #region Layers

        public Layer GetLayerByName(string aLayerName)
        {
            Layer layer = m_Layers.Find(l => l.m_LayerName == aLayerName);
            if (layer == null)
            {
                layer = new Layer { m_LayerName = aLayerName, m_Root = new GameObject(aLayerName).transform };
                layer.m_Root.SetParent(transform, false);
                LayerInfos infos = m_LayerSettings == null ? null : m_LayerSettings.m_Layers.Find(i => i.m_LayerName == aLayerName);
                layer.m_Order = infos == null ? int.MaxValue : infos.LayerId;
                m_Layers.Add(layer);
            }
            return layer;
        }

        private Layer LayerFor(Layer aAsked, UIScreen aView)
        {
            if (aAsked != null && !string.IsNullOrEmpty(aAsked.m_LayerName))
                return GetLayerByName(aAsked.m_LayerName);
            if (aView.m_DefaultLayer != null && !string.IsNullOrEmpty(aView.m_DefaultLayer.m_LayerName))
                return GetLayerByName(aView.m_DefaultLayer.m_LayerName);
            return GetLayerByName(DEFAULT_LAYER);
        }

        #endregion

        #region Show

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, Layer aLayer)
        {
            return ShowAndGetScreen(aScreen, null, aLayer);
        }

        /// <summary>
        /// Shows the screen; its Value is the screen (null when the RData holds no UIScreen view). With
        /// forceCloseScreenAfterDelay, the screens already on the layer are hidden once the new one is loaded,
        /// before it shows.
        /// </summary>
        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInfos = null, Layer aLayer = null, bool forceCloseScreenAfterDelay = false)
        {
            return new Coroutine<UIScreen>(this, Show(aScreen, aInfos, aLayer, forceCloseScreenAfterDelay));
        }

        public void ShowScreen(RData aScreen, Layer aLayer)
        {
            ShowAndGetScreen(aScreen, aLayer);
        }

        private IEnumerator Show(RData aScreen, object aInfos, Layer aLayer, bool aCloseOthers)
        {
            yield return aScreen.Load();
            GameObject view = aScreen.target as GameObject;
            UIScreen viewScreen = view == null ? null : view.GetComponent<UIScreen>();
            if (viewScreen == null)
            {
                UnityEngine.Debug.LogError("ScreenManager: no UIScreen view at " + aScreen.path + "/" + aScreen.name);
                yield break;
            }
            Layer layer = LayerFor(aLayer, viewScreen);
            if (aCloseOthers)
                HideScreenLayer(layer);
            GameObject instance = (GameObject)Instantiate(view);
            instance.name = view.name;
            instance.transform.SetParent(layer.m_Root, false);
            UIScreen screen = instance.GetComponent<UIScreen>();
            screen.m_DefaultLayer = layer;
            m_Screens.Add(new ShownScreen { m_Data = aScreen, m_Screen = screen });
            SortCameras();
            screen.InitInfos(aInfos);
            yield return screen;
        }

        #endregion

        #region Hide and find

        public void HideScreen(UIScreen aScreen)
        {
            ShownScreen shown = m_Screens.Find(s => s.m_Screen == aScreen);
            if (shown != null)
                shown.m_Hidden = true;
            if (aScreen != null)
                Destroy(aScreen.gameObject);
        }

        public void HideScreen(RData aScreen)
        {
            HideWhere(s => aScreen.Equals(s.m_Data));
        }

        public void HideScreen(RData aScreen, Layer aLayer)
        {
            HideWhere(s => aScreen.Equals(s.m_Data) && s.m_Screen.m_DefaultLayer == aLayer);
        }

        public void HideScreenLayer(Layer aLayer)
        {
            HideWhere(s => s.m_Screen.m_DefaultLayer == aLayer);
        }

        private void HideWhere(Predicate<ShownScreen> aMatch)
        {
            foreach (ShownScreen shown in m_Screens.FindAll(s => !s.m_Hidden && aMatch(s)))
                HideScreen(shown.m_Screen);
        }

        /// <summary>
        /// The first shown screen of the RData, null when there is none.
        /// </summary>
        public UIScreen GetScreen(RData aScreen)
        {
            ShownScreen shown = m_Screens.Find(s => !s.m_Hidden && aScreen.Equals(s.m_Data));
            return shown == null ? null : shown.m_Screen;
        }

        public bool ContainsScreen(RData aScreen)
        {
            return GetScreen(aScreen) != null;
        }

        public bool ContainsScreen(UIScreen aScreen)
        {
            return m_Screens.Exists(s => !s.m_Hidden && s.m_Screen == aScreen);
        }

        internal void ScreenDestroyed(UIScreen aScreen)
        {
            ShownScreen shown = m_Screens.Find(s => ReferenceEquals(s.m_Screen, aScreen));
            if (shown == null)
                return;
            m_Screens.Remove(shown);
            if (OnScreenDestroyed != null)
                OnScreenDestroyed(shown.m_Data, aScreen);
        }

        #endregion

        #region Cameras

        /// <summary>
        /// Adds a holder of cameras (a scene's main camera, say) whose cameras go under the screens'.
        /// </summary>
        public void AddCamera(UIScreen aCameraHolder)
        {
            if (aCameraHolder != null && !m_CameraHolders.Contains(aCameraHolder))
                m_CameraHolders.Add(aCameraHolder);
            SortCameras();
        }

        public void RemoveCamera(UIScreen aCameraHolder)
        {
            m_CameraHolders.Remove(aCameraHolder);
            SortCameras();
        }

        private void SortCameras()
        {
            List<UIScreen> order = new List<UIScreen>(m_CameraHolders);
            List<ShownScreen> screens = new List<ShownScreen>(m_Screens);
            // A stable sort: by layer, then in the order shown.
            screens.Sort((a, b) => a.m_Screen.m_DefaultLayer.m_Order != b.m_Screen.m_DefaultLayer.m_Order
                ? a.m_Screen.m_DefaultLayer.m_Order.CompareTo(b.m_Screen.m_DefaultLayer.m_Order)
                : m_Screens.IndexOf(a).CompareTo(m_Screens.IndexOf(b)));
            order.AddRange(screens.ConvertAll(s => s.m_Screen));
            float depth = 0f;
            foreach (UIScreen holder in order)
            {
                if (holder == null)
                    continue;
                foreach (Camera screenCamera in holder.m_ScreenCameras)
                {
                    if (screenCamera != null)
                        screenCamera.depth = depth++;
                }
            }
        }

        #endregion

        #region Levels

        /// <summary>
        /// Loads the level (the scene named by the RData): objects not kept by DontDestroyOnLoad go. With a loading
        /// screen, it shows first, plays its intro, and is hidden once the level is loaded and its loading is done.
        /// </summary>
        public Coroutine ChangeLevel(RData aLevel)
        {
            return StartCoroutine(LoadLevel(aLevel));
        }

        private IEnumerator LoadLevel(RData aLevel)
        {
            UIScreenLoading loading = null;
            if (!RData.IsNullOrEmpty(m_LoadingScreen))
            {
                Coroutine<UIScreen> show = ShowAndGetScreen(m_LoadingScreen);
                yield return show.coroutine;
                loading = show.Value as UIScreenLoading;
            }
            if (loading != null)
            {
                loading.m_PreviousScreen = m_CurrentLevel;
                loading.m_NextScreen = aLevel;
                yield return loading.StartIntro();
            }
            yield return Application.LoadLevelAsync(aLevel.name);
            m_CurrentLevel = aLevel;
            if (loading != null)
            {
                while (loading != null && !loading.IsDone)
                    yield return null;
                HideScreen(loading);
            }
        }

        #endregion
    }
}
