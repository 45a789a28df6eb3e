/*
 * Runs the loading overlay. Start spawns the 3D character scene, keeps it across scene loads and
 * puts the animation camera under its camera container. OpenLoading fades the container in, shows
 * the 3D scene, then fades the background; CloseLoading fades the background back, hides the 3D
 * scene, then fades the container, in two parts that run one after the other. Both return the
 * started coroutine so that callers can yield until the fades end, and Progression reads and
 * writes the LoadingIconProgress.
 */
using BelmeZa;
using System.Collections;
using UnityEngine;

public class LoadingUIScreen : UIScreen
{
    #region Attributes
    private GameObject          m_Loading;
    #endregion

    #region Public Attributes
    public AutoAlphaUI          m_LoadingContainer;

    public AutoAlphaUI          m_BackgroundAlpha;

    public LoadingIconProgress  m_Progress;
    #endregion

    #region Private Attributes
    private Loading3dAnimation  m_Loading3dAnimation;
    #endregion

    public GameObject m_CharacterAnim;
    public Camera m_AnimationCamera;

    #region Method

    private void Start() {
        var lAnimation = (GameObject)Instantiate(m_CharacterAnim);
        // The spawned scene survives scene changes, so OnDestroy must destroy it itself.
        DontDestroyOnLoad(lAnimation);
        m_Loading3dAnimation = lAnimation.GetComponent<Loading3dAnimation>();

        // With worldPositionStays false, the camera keeps its local position and rotation values,
        // which now count from the container.
        m_AnimationCamera.transform.SetParent(m_Loading3dAnimation.m_CameraContainer.transform, false);
    }

    private void OnDestroy()
    {
        if (m_Loading3dAnimation != null)
        {
            // Destroys the spawned scene, which DontDestroyOnLoad would otherwise keep after this
            // screen is gone.
            Destroy(m_Loading3dAnimation.gameObject);
        }
    }

    [ContextMenu("DebugLoadingIN")]
    private void DebugLoadingIN()
    {
        OpenLoading(true, false);
    }

    [ContextMenu("DebugLoadingOUT")]
    private void DebugLoadingOUT()
    {
        CloseLoading();
    }

    #endregion

    #region Public Properties

    public float Progression
    {
        set
        {
            m_Progress.SetProgression(value);
        }
        get
        {
            return m_Progress.Progression;
        }
    }
    #endregion

    #region Public Methods

    public Coroutine OpenLoading(bool aIsAnimated, bool aWithProgress)
    {
        if (!aIsAnimated)
        {
            // Only pauses: passing true does not call ResumeAnimation, so an earlier pause stays
            // in effect.
            m_Loading3dAnimation.PauseAnimation();
        }
        // Ends any open or close still running, so that two coroutines never drive the same
        // AutoAlphaUI fades at once.
        StopAllCoroutines();
        if (aWithProgress)
        {
            // 0 starts the bar empty for real progress; without progress it is set to 1, shown
            // full.
            m_Progress.SetProgression(0f);
        }
        else
        {
            m_Progress.SetProgression(1f);
        }
        return StartCoroutine(OpenLoadingInternal());
    }

    public Coroutine CloseLoading()
    {
        StopAllCoroutines();
        return StartCoroutine(CloseLoadingInternal());
    }
    /// <summary>
    /// Unlike CloseLoading, the two part methods do not stop running coroutines; each starts a
    /// separate fade.
    /// </summary>
    public Coroutine ClosePart1Loading()
    {
        return StartCoroutine(CloseLoadingPart1Internal());
    }
    public Coroutine ClosePart2Loading()
    {
        return StartCoroutine(CloseLoadingPart2Internal());
    }
    private IEnumerator CloseLoadingPart1Internal()
    {
        m_BackgroundAlpha.PlayStartToTarget();
        while(m_BackgroundAlpha.IsRunning)
        {
            // Yielding 0 waits one frame, so IsRunning is polled once per frame until the fade
            // ends.
            yield return 0;
        }
        // The 3D scene is hidden only after the background fade has finished.
        m_Loading3dAnimation.gameObject.SetActive(false);
    }
    private IEnumerator CloseLoadingPart2Internal()
    {
        m_LoadingContainer.PlayTargetToStart();
        while (m_LoadingContainer.IsRunning)
        {
            yield return 0;
        }
    } 
    private IEnumerator CloseLoadingInternal()
    {
        // Yielding the returned Coroutine makes part 2 start only when part 1 is done.
        yield return ClosePart1Loading();
        yield return ClosePart2Loading();
    }
    private IEnumerator OpenLoadingInternal()
    {
        m_LoadingContainer.PlayStartToTarget();
        while (m_LoadingContainer.IsRunning)
        {
            yield return 0;
        }

        // The 3D scene becomes visible only after the container has finished fading in.
        m_Loading3dAnimation.gameObject.SetActive(true);
        m_BackgroundAlpha.PlayTargetToStart();
        while (m_BackgroundAlpha.IsRunning)
        {
            yield return 0;
        }
    }

    #endregion
}
