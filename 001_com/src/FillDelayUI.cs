/*
 * Raises a UISprite's fill amount toward a target, which is either m_TargetFill or another
 * sprite's fill, after waiting m_Delay seconds. Each frame Update checks whether the fill differs
 * from the target, counts the delay down, then steps the fill at m_FillSpeed per second; the delay
 * restarts once the target is reached. ChangeFillStatus is a hook for subclasses, called only when
 * the filling state flips.
 */
using UnityEngine;

public class FillDelayUI : MonoBehaviour
{
	public float	 m_TargetFill;
	public UISprite  m_TargetUI;
	public float	 m_Delay;
	public float	 m_FillSpeed;

	private float	 m_CurrentWaitingDelay;
	private UISprite m_MyUI;
	private bool	 m_SetEnabledGo;

	public float CurrentFill 
	{ 
		get 
		{
			if ( ValidExist() )
			{ return m_MyUI.fillAmount; }

			return 0;
		}
	}

	public float alpha 
	{
		get 
		{
			if ( ValidExist() )
			{  return m_MyUI.alpha; }

			return 0;
		}
		set 
		{
			if ( ValidExist() )
			{ m_MyUI.alpha = value; }
		}
	}

	private void OnEnable () 
	{ m_CurrentWaitingDelay = m_Delay; }

	private void Update () 
	{
		if ( FillChanged() )
		{
			 EnableFill( true );

			if ( m_CurrentWaitingDelay <= 0 )
			{ UpdateFill(); }
			else
			{ m_CurrentWaitingDelay -= Time.deltaTime; }
		}
		else if ( GetTargetFill() < 1 )
		{ EnableFill( false ); }
	}

	private void EnableFill( bool aIsEnable )
	{
		// Compares against the last state so the hook fires only on transitions.
		if ( m_SetEnabledGo != aIsEnable )
		{
			m_SetEnabledGo = aIsEnable;
			ChangeFillStatus( aIsEnable );
		}
	}

	protected virtual void ChangeFillStatus( bool aIsEnable )
	{}

	private bool ValidExist()
	{
		m_MyUI = GetComponent<UISprite>();
		if ( m_MyUI == null )
        {
			enabled = false;
            return false;
        }
		return true;
	}

	private bool FillChanged()
	{
		ValidExist();
		float TargetFill = GetTargetFill();

		return (m_MyUI.fillAmount != TargetFill);
	}

	private float GetTargetFill()
	{
		float TargetFill = m_TargetFill;
		if ( m_TargetUI != null )
		{ TargetFill = m_TargetUI.fillAmount; }

		return TargetFill;
	}

	private void UpdateFill()
	{
		float TargetFill = GetTargetFill();
		float NewFillAmount = m_MyUI.fillAmount + m_FillSpeed * Time.deltaTime;
		// A target below the current fill is reached at once, because the first step already
		// exceeds it and snaps down.
		if ( NewFillAmount >= TargetFill )
		{ 
			m_CurrentWaitingDelay = m_Delay;
			m_MyUI.fillAmount = TargetFill;
		}
		else
		{ m_MyUI.fillAmount = NewFillAmount; }
	}

	internal void ForceFill(float aFillPercentage)
	{
		ValidExist();
		m_MyUI.fillAmount = aFillPercentage;
	}
}
