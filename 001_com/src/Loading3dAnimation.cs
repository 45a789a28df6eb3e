/*
 * Freezes or runs the loading scene's motion by switching the LoadingAutoMover off or on and
 * setting the Animator speed to 0 or 1 from one shared flag. Start applies the running state, and
 * PauseAnimation and ResumeAnimation change the flag and reapply it.
 */
using UnityEngine;

public class Loading3dAnimation : MonoBehaviour
{
    public LoadingAutoMover m_AutoMover;
    public Animator m_Animator;
    /// <summary>
    /// LoadingUIScreen parents its animation camera under this object.
    /// </summary>
    public GameObject m_CameraContainer;

    private bool m_Paused = false;

	// Use this for initialization
	void Start ()
    {
        SetAnimation();
	}
	
    public void PauseAnimation()
    {
        m_Paused = true;
        SetAnimation();
    }
    public void ResumeAnimation()
    {
        m_Paused = false;
        SetAnimation();
    }
    private void SetAnimation()
    {
        m_AutoMover.enabled = !m_Paused;

        if (m_Paused)
        {
            m_Animator.speed = 0;
        }
        else
        {
            m_Animator.speed = 1;
        }
    }
}
