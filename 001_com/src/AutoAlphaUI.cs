/*
 * Ping-pongs a UIRect's alpha between the start and target values, with the bounds clamped to
 * 0..1. SetupAlpha sets the initial alpha, the direction and the bounds. Update steps alpha by
 * speed times frame time, reverses at each bound, and halts there if that bound's stop flag is
 * set.
 */
using UnityEngine;

public class AutoAlphaUI : MonoBehaviour 
{
	public float	m_StartValue;
	public float	m_TargetValue;
	public float	m_SpeedAlpha;
	public bool		m_StartAtEnabled = true;

	private float	m_SpeedMultiplier;
	private UIRect	m_UI;
	private bool	m_IsReady;
	private float	m_MaxValue;
	private float	m_MinValue;
	private bool	m_StopNextTargetValue;
	private bool	m_StopNextStartValue;
	private bool	m_ManuelStart;

	public bool IsRunning
	{
		get { return m_IsReady; }
	}

	public void PlayStartToTarget( bool aStopAtEnd = true )
	{
		// Set before enabling so that OnEnable does not rerun the default setup; Update clears it.
		m_ManuelStart = true;
		SetupAlpha( m_StartValue, m_SpeedAlpha );
		// Assigned after SetupAlpha because SetupAlpha resets both stop flags.
		m_StopNextTargetValue = aStopAtEnd;
		enabled = true;
	}

	public void PlayTargetToStart( bool aStopAtEnd = true )
	{
		m_ManuelStart = true;
		SetupAlpha( m_TargetValue, -m_SpeedAlpha );
		m_StopNextStartValue = aStopAtEnd;
		enabled = true;
	}

	public void StopNextStartValue()
	{ m_StopNextStartValue = true; }

	public void StopNextTargetValue()
	{ m_StopNextTargetValue = true; }

	private void OnEnable()
	{
		if ( m_StartAtEnabled && !m_ManuelStart )
		{
			SetupAlpha( m_StartValue, m_SpeedAlpha );
		}
	}

	private void SetupAlpha( float aStartValue, float aSpeed )
	{
		m_UI = GetComponent<UIRect>();
		m_StopNextTargetValue	= false;
		m_StopNextStartValue	= false;
		m_IsReady = ( m_UI != null );
        m_UI.alpha = aStartValue;

		if ( aSpeed < 0 )
		{ m_SpeedMultiplier = -1; }
		else
		{ m_SpeedMultiplier = 1; }

		m_MaxValue = Mathf.Max( m_StartValue, m_TargetValue );
		m_MaxValue = Mathf.Min( m_MaxValue, 1 );
		m_MinValue = Mathf.Min( m_StartValue, m_TargetValue );
		m_MinValue = Mathf.Max( m_MinValue, 0 );
	}

	private void Update () 
	{
		if ( m_IsReady )
		{
			m_ManuelStart = false;

			// E.g. start 0, target 1, speed 2: alpha rises 2 per second, hits 1 after 0.5 s, then
			// reverses.
			float NewAlpha = m_UI.alpha + m_SpeedAlpha * Time.deltaTime * m_SpeedMultiplier ;
			{
				if ( NewAlpha <= m_MinValue )
				{
					NewAlpha = m_MinValue;
					m_SpeedMultiplier = 1;
					// Stopping holds alpha at the bound and makes IsRunning false.
					m_IsReady = !m_StopNextStartValue;
				}
				else if ( NewAlpha >= m_MaxValue )
				{
					NewAlpha = m_MaxValue;
					m_SpeedMultiplier = -1;
					m_IsReady = !m_StopNextTargetValue;
				}
			}

			m_UI.alpha = NewAlpha;
		}
	}
}
