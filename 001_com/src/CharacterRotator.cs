/*
 * Turns the object about the world up axis between the angles in m_ValidAngles. It can step the
 * index forward, back or to the default with wrap-around, or force an arbitrary angle. A request
 * records the start and target rotations, and Update then eases between them over m_RotationTime
 * seconds, driving RotateBool and RotateBlend and raising OnRotationEnd at the end.
 * m_AllowRotation is false while a turn runs, and new requests are ignored until Update sets it
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterRotator : MonoBehaviour 
{ 
	//////////////////////////////////////////////////////////////////////////
	// MEMBERS 
	public System.Action OnRotationStart = () => {}; 
	public System.Action OnRotationEnd = () => {}; 
	//////////////////////////////////////////////////////////////////////////
	// consts, params 
	const string ROTATE_BLEND = "RotateBlend"; 
	const string ROTATE_BOOL = "RotateBool"; 

	// public members 
	public List<float> m_ValidAngles = new List<float> (); 
	public Animator m_Animator; 
	public float m_RotationTime = 2.0f; 
	public int m_DefaultAngleIndex = 0; 

	Transform m_Transform; // do not access transform directly since we are using legacy animation 

	// private members 
	int m_CurrentAngleIndex; 
	/// <summary>
	/// Rotation at the moment the current turn began, used as the lerp start point.
	/// </summary>
	Quaternion m_PrevWantedRotation; 
	Quaternion m_WantedRotation; 
	float m_Timer; 
	/// <summary>
	/// True when idle and a new turn may begin; IsRotating returns its inverse.
	/// </summary>
	bool m_AllowRotation; 


	public bool IsRotating
	{
		get {
			return (!m_AllowRotation); 
		}
	}

	public float CurrentAngle 
	{
		get
		{
			return m_ValidAngles [CurrentAngleIndex]; 
		}
	}

	public int CurrentAngleIndex 
	{
		get
		{
			return m_CurrentAngleIndex; 
		}
	}

	public bool IsAtDefaultAngle 
	{
		get
		{
			return (CurrentAngleIndex == m_DefaultAngleIndex); 
		}
	}
	//////////////////////////////////////////////////////////////////////////
	// Use this for initialization
	void Start () { 
		m_Transform = transform; 
		// Start needs m_DefaultAngleIndex to be a valid index into m_ValidAngles, because
		// CurrentAngle reads the list directly.
		m_CurrentAngleIndex = m_DefaultAngleIndex; 
		ComputeWantedRotation (CurrentAngle); 
		m_PrevWantedRotation = m_WantedRotation; 
		m_Transform.rotation = m_WantedRotation; 
		m_AllowRotation = true; 
	} 
	
	void OnDestroy () { 
		m_Animator = null;
	} 

	void Update () { 
		if(m_ValidAngles.Count == 0) 
			return; 
		if (m_AllowRotation) 
			return; 

		// rotation lerp : 
		if(!m_Transform.rotation.Equals(m_WantedRotation))
		{
			// The test above uses Quaternion.Equals, an exact component comparison, so an eased
			// turn normally finishes through the timer branch below.
			m_Animator.SetBool(ROTATE_BOOL, true); 
			m_Timer += Time.deltaTime; 
			if(m_Timer >= m_RotationTime)
			{
				m_Transform.rotation = m_WantedRotation; 
				m_Timer = 0.0f; 
				m_Animator.SetBool(ROTATE_BOOL, false); 
				m_AllowRotation = true; 
				OnRotationEnd(); 
			}		
			else 
			{
				Interpolate.Function ease = Interpolate.Ease(Interpolate.EaseType.EaseInOutSine); 
				float lLerpVal = ease(0.0f, 1.0f, m_Timer, m_RotationTime); 
				Vector3 rightBeforeRotation = m_Transform.right;
				m_Transform.rotation = Quaternion.Lerp(
					m_PrevWantedRotation,
					m_WantedRotation, 
					lLerpVal);

				// Positive when this step moved forward toward the previous right axis, meaning a
				// turn to the right, and negative for a turn to the left.
				float leftRightSign = Mathf.Sign(Vector3.Dot(m_Transform.forward, rightBeforeRotation));
				// Compares eased progress with linear progress and folds after they cross, so the
				// blend rises and then falls; at half time with an eased value of 0.5 it gives
				// 0.5/0.5 = 1.
				float lHighStart = m_Timer/m_RotationTime;
				if (lLerpVal <= lHighStart)
				{
					lHighStart = lLerpVal/lHighStart;
				}
				else
				{
					lHighStart = (1.0f-lLerpVal)/lHighStart;
				}

				float normed_speed = leftRightSign * lHighStart;
				m_Animator.SetFloat(ROTATE_BLEND, normed_speed);
			}
		}
		else 
		{
			// Reached when the target already equals the current rotation; the turn ends on this
			// frame without interpolating.
			m_Transform.rotation = m_WantedRotation; 
			m_Timer = 0f; 
			m_Animator.SetBool(ROTATE_BOOL, false); 
			m_AllowRotation = true; 
			OnRotationEnd(); 
		}
	}
	//////////////////////////////////////////////////////////////////////////
	// API 
	public void RotateToNextAngle()
	{
		if (!m_AllowRotation)
			return; 
		if (m_ValidAngles.Count <= 1)
			return; 
		// The index may leave the list range here, and StartRotation wraps it: with four angles, 3
		// becomes 0, and 0 going back becomes 3.
		++m_CurrentAngleIndex; 
		StartRotation(); 
	}

	public void RotateToPreviousAngle()
	{
		if (!m_AllowRotation)
			return; 
		if (m_ValidAngles.Count <= 1)
			return; 
		--m_CurrentAngleIndex; 
		StartRotation(); 
	}

	public void RotateToDefaultAngle()
	{
		if (!m_AllowRotation)
			return; 
		if (m_ValidAngles.Count <= 1)
			return; 
		m_CurrentAngleIndex = m_DefaultAngleIndex; 
		StartRotation(); 
	}

	/// <summary>
	/// Leaves m_CurrentAngleIndex unchanged, so CurrentAngle and IsAtDefaultAngle still report the
	/// last indexed angle.
	/// </summary>
	public void ForceRotationToAngle(float aAngle)
	{
		if (!m_AllowRotation)
			return; 
		m_AllowRotation = false; 
		ComputeWantedRotation (aAngle);
		OnRotationStart (); 
	}

	void StartRotation()
	{
		m_AllowRotation = false; 
		// we want to send the start callback only when the current starttransition finished so the idle->Rotate->Idle animation is respected 
		OnRotationStart (); 
		ClampCurrentAngleIndex(); 
		ComputeWantedRotation (CurrentAngle); 
	}

	void ComputeWantedRotation(float aWantedAngle)
	{
		Quaternion lAngleOri = Quaternion.AngleAxis (aWantedAngle, Vector3.up); 
		// Asking for the rotation already targeted keeps the old start rotation and timer.
		if (lAngleOri == m_WantedRotation)
			return; 
		m_PrevWantedRotation = m_Transform.rotation; 
		m_WantedRotation = lAngleOri; 
		m_Timer = 0.0f; 
	}
	//////////////////////////////////////////////////////////////////////////
	void ClampCurrentAngleIndex()
	{
		if (m_CurrentAngleIndex < 0)
			m_CurrentAngleIndex = (m_ValidAngles.Count-1); 
		else if (m_CurrentAngleIndex > (m_ValidAngles.Count - 1))
			m_CurrentAngleIndex = 0; 
	}
}
