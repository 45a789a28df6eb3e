/*
 * Registers the screen with the TutorialManager on Start; on destruction it reports whole seconds
 * since Start, truncated (4.9 becomes 4), under its id.
 */
using BelmeZa;
using UnityEngine;

public class TutorialScreen : MonoBehaviour
{
	public ETutorialScreenId m_Id;

	public UIScreen Screen
	{
		get
		{
			return GetComponent<UIScreen>();
		}
	}

	private float m_ScreenShowTime = 0.0f;
	
	private void Start()
	{
		m_ScreenShowTime = Time.realtimeSinceStartup;
		TutorialManager.Instance.RegisterScreen(this);
	}

	private void OnDestroy()
	{
		AnalyticsUtils.ReportTimeSpentInScreen(m_Id.ToString(), (int)(Time.realtimeSinceStartup - m_ScreenShowTime));
		// Unregisters only while a manager instance still exists.
		if (TutorialManager.IsInstantiated)
		{
			TutorialManager.Instance.UnregisterScreen(this);
		}
	}
}
