/*
 * Drives one helper through a wash cycle with a StateMachine: Idle, moving toward the wash
 * position, Washing, returning to start, then Idle again. WashCharacter picks the locator whose
 * name matches and starts the cycle. OnWashStart fires when washing begins, and OnWashEnd fires
 * when the helper is back at start or when a request fails for a missing name or locator. Washing
 * ends only after TriggerEndWash, and the return walk and wash particles wait for animation
 * events. Start builds the state machine, entering Idle, before it loads and parents the particle
 * prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class WashingBabyTortool : MonoBehaviour 
{ 
	//////////////////////////////////////////////////////////////////////////
	// MEMBERS 
	const string MOVE_TO_WASH_TRIGGER = "MoveToWashTrigger"; 
	const string WASH_TRIGGER = "WashTrigger"; 
	const string STOP_AND_RETURN_TRIGGER = "StopWashAndReturnTrigger"; 
	const string IDLE_TRIGGER = "IdleTrigger"; 
	//////////////////////////////////////////////////////////////////////////
	public enum States
	{
		Invalid = 0,
		Idle,
		MovingTowardWashPos,
		Washing,
		ReturningToStartPos,
	}

	//////////////////////////////////////////////////////////////////////////
	[System.Serializable]
	public class WashLocators
	{
		public string m_TCharacterName; 
		public Transform m_StartPos; 
		public Transform m_WashPos; 
		public Vector3 m_AngleOffsetMin; 
		public Vector3 m_AngleOffsetMax; 
		/// <summary>
		/// Indexes m_WashFXGO, which holds only the non-empty RData entries, so empty entries in
		/// m_WashFXRData shift the indices.
		/// </summary>
		public int m_washFXIndex; 
	}
	//////////////////////////////////////////////////////////////////////////
	public System.Action OnWashStart = () => {}; 
	public System.Action OnWashEnd = () => {}; 
	//////////////////////////////////////////////////////////////////////////
	// public members 
	public List<WashLocators> m_Locators = new List<WashLocators> (); 
	public List<RData> m_WashFXRData;
	public Transform m_WashFXBone; 
	public Animator m_Animator; 
	public Renderer m_Renderer; 
	public float m_MovementSpeedMin; 
	public float m_MovementSpeedMax; 
	public float m_AccelerationMin; 
	public float m_AccelerationMax; 
	public float m_RotationSpeedMin; 
	public float m_RotationSpeedMax;
	public float m_TriggerStopDistance = 3.0f; 

	private StateMachine m_SM; 	// State machine
	private Transform m_Transform; 

	private Vector3 m_StartPos; 
	private Vector3 m_WashPos; 
	private bool m_StopMoveTriggered; 
	private bool m_EndWashTriggered; 
	private bool m_MoveBackTriggered; 
	private WashLocators m_WashLocator; 
	private Quaternion m_WantedOri; 
	private float m_CurSpeed; 
	private float m_MovementSpeed; 
	private float m_Acceleration; 
	private float m_RotationSpeed;

	private List<GameObject> m_WashFXGO = new List<GameObject>(); 
	private Quaternion m_DefaultWashFXRotation; 
	/// <summary>
	/// Lets the animation event enable the particles only once per washing state; OnEnterWash
	/// resets it.
	/// </summary>
	private bool m_WashFXTriggered; 
	//////////////////////////////////////////////////////////////////////////
	IEnumerator Start()
	{
		SetupStateMachine ();
		m_Transform = transform; 
		yield return StartCoroutine(LoadWashFX());
	}

	IEnumerator LoadWashFX()
	{
		m_WashFXGO.Clear();
		foreach (RData lWashFXRData in m_WashFXRData)
		{
			if(!RData.IsNullOrEmpty(lWashFXRData))
			{
				// Each prefab is loaded, instantiated and disposed in turn, so the instances keep
				// the list's order.
				yield return lWashFXRData.Load();
				GameObject lWashFXGO = Instantiate(lWashFXRData.target) as GameObject;
				EnableWashFX(false, lWashFXGO);

				// Without a bone, the effect is attached to this object at its origin.
				if(m_WashFXBone == null)
				{
					lWashFXGO.transform.parent = gameObject.transform;
				}
				else
				{
					lWashFXGO.transform.parent = m_WashFXBone;
				}
				
				lWashFXGO.transform.localPosition = Vector3.zero;
				lWashFXGO.transform.localRotation = Quaternion.identity;
				
				if (m_WashFXBone != null)
				{
					// Aims the effect along the bone's negative right axis with the bone's up; the
					// resulting local rotation is the base that SetWashFXAngle adds random offsets
					// to.
					lWashFXGO.transform.rotation = Quaternion.LookRotation(-1 * m_WashFXBone.right, m_WashFXBone.up);
					m_DefaultWashFXRotation = lWashFXGO.transform.localRotation;
				}
				
				m_WashFXGO.Add(lWashFXGO);
				lWashFXRData.Dispose();
			}
		}
	}

	void SetupStateMachine()
	{
		m_SM = new StateMachine ();
		m_SM.AddStates (
			States.Invalid
			); 

		//////////
		// Idle 
		m_SM.AddState(States.Idle, StateMachine.TypeActionState.OnEnter, OnEnterIdle);  
		m_SM.AddState(States.Idle, StateMachine.TypeActionState.OnExit, OnExitIdle);  

		/////////
		// Moving toward wash pos
		m_SM.AddState(States.MovingTowardWashPos, StateMachine.TypeActionState.OnEnter, OnEnterMoveToWash); 
		m_SM.AddState(States.MovingTowardWashPos, StateMachine.TypeActionState.Update, OnUpdateMoveToWash); 

		/////////
		// Washing 
		m_SM.AddState(States.Washing, StateMachine.TypeActionState.OnEnter, OnEnterWash); 
		m_SM.AddState(States.Washing, StateMachine.TypeActionState.Update, OnUpdateWash); 
		m_SM.AddState(States.Washing, StateMachine.TypeActionState.OnExit, OnExitWash); 

		//////////
		// Returning To Start pos 
		m_SM.AddState(States.ReturningToStartPos, StateMachine.TypeActionState.OnEnter, OnEnterReturnToStartPos); 
		m_SM.AddState(States.ReturningToStartPos, StateMachine.TypeActionState.Update, OnUpdateReturnToStartPos); 

		SetState (States.Idle); 
	}

	void OnDestroy()
	{
		foreach (GameObject lGO in m_WashFXGO)
		{
			Destroy(lGO);
		}
		m_WashFXGO.Clear();
	}

	void Update()
	{
		if (m_SM != null)
		{
			m_SM.SMUpdate(); 
		}
	}
	//////////////////////////////////////////////////////////////////////////
	// API 
	public void WashCharacter(string aTCharacterName)
	{
		// Only an idle helper accepts a request, and unlike the two failures below this one does
		// not raise OnWashEnd.
		if (!IsCurrentState(States.Idle))
		{
			Logger.Log.Warn("Trying to wash while the baby tortool is not idling"); 
			return; 
		}
		if (string.IsNullOrEmpty(aTCharacterName))
		{
			Logger.Log.Warn("aTCharacterName is null or empty"); 
			// Raising OnWashEnd on failure lets a listener that counted this helper as busy settle
			// its count.
			OnWashEnd(); 
			return; 
		}
		m_WashLocator = GetWashLocator (aTCharacterName); 
		if(m_WashLocator == null )
		{
			Logger.Log.Warn("Could not find the washLocators associated with this character : " + aTCharacterName); 
			OnWashEnd(); 
			return; 
		}
		// Clears an end request left over from an earlier TriggerEndWash, so washing does not stop
		// on its first update.
		m_EndWashTriggered = false; 
		// The positions are copied now, so later moves of the locator transforms do not affect
		// this wash.
		m_StartPos = m_WashLocator.m_StartPos.position; 
		m_WashPos = m_WashLocator.m_WashPos.position; 
		SetState(States.MovingTowardWashPos); 
	}

	//////////////////////////////////////////////////////////////////////////
	// Idle 
	void OnEnterIdle()
	{
		SetBabyTortoolVisibility (false); 
		m_Animator.SetTrigger (IDLE_TRIGGER); 
	}
	void OnExitIdle()
	{
		SetBabyTortoolVisibility (true);
	}
	//////////////////////////////////////////////////////////////////////////
	void OnEnterMoveToWash()
	{
		m_Animator.SetTrigger (MOVE_TO_WASH_TRIGGER); 
		m_Transform.position = m_StartPos; 
		m_Transform.rotation = Quaternion.LookRotation(m_WashPos - m_StartPos); 
		// The speed drawn here also caps the speed of the return walk.
		m_MovementSpeed = Random.Range (m_MovementSpeedMin, m_MovementSpeedMax); 
		m_CurSpeed = m_MovementSpeed; 
		m_StopMoveTriggered = false; 
	}

	void OnUpdateMoveToWash ()
	{
		// On its first update this state hides the renderer and shadows, fires the wash animation
		// and moves straight to Washing.
		SetBabyTortoolVisibility (false); 
		m_StopMoveTriggered = true; 
		m_Animator.SetTrigger(WASH_TRIGGER); 
		SetState(States.Washing); 
	}
	//////////////////////////////////////////////////////////////////////////
	void OnEnterWash()
	{
		OnWashStart(); 
		m_WashFXTriggered = false;
		SetWashFXAngle();
	}
	void OnUpdateWash()
	{
		if(m_EndWashTriggered)
		{
			SetState(States.ReturningToStartPos); 
		}
	}
	void OnExitWash()
	{
		m_EndWashTriggered = false;
		// Turns off emission on the effect chosen by the current locator.
		EnableCurrentWashFX(false);
	}
	//////////////////////////////////////////////////////////////////////////
	void OnEnterReturnToStartPos()
	{
		m_Animator.SetTrigger(STOP_AND_RETURN_TRIGGER); 
		// Faces from the wash position back to start. Speed restarts at 0, and a new acceleration
		// and turn speed are drawn for this return.
		m_WantedOri = Quaternion.LookRotation(m_StartPos - m_WashPos); 
		m_CurSpeed = 0.0f; 
		m_Acceleration = Random.Range(m_AccelerationMin, m_AccelerationMax); 
		m_RotationSpeed = Random.Range(m_RotationSpeedMin, m_RotationSpeedMax); 

		m_MoveBackTriggered = false; 
	}

	void OnUpdateReturnToStartPos()
	{
		// wait for the anim trigger 
		if (m_MoveBackTriggered)
		{
			m_Transform.rotation = Quaternion.RotateTowards(m_Transform.rotation, m_WantedOri, m_RotationSpeed * Time.deltaTime); 

			float lAngle = Quaternion.Angle(m_Transform.rotation, m_WantedOri); 
			// Walks only once facing within one degree of the start; with acceleration 2 and
			// movement speed 3, the speed reaches its cap after 1.5 seconds.
			if (lAngle <= 1.0f)
			{
				m_CurSpeed += m_Acceleration * Time.deltaTime; 
				m_CurSpeed = Mathf.Min(m_CurSpeed, m_MovementSpeed); 
				float lMoveForward = m_CurSpeed * Time.deltaTime; 
				Vector3 lPos = Vector3.MoveTowards(m_Transform.position, m_StartPos, lMoveForward); 
				m_Transform.position = lPos; 
				// MoveTowards lands exactly on the target once the remaining distance fits in one
				// step, so this test is reached.
				if (m_Transform.position == m_StartPos) 
				{
					// OnWashEnd is raised before SetState(Idle), while this helper is still in
					// ReturningToStartPos.
					OnWashEnd(); 
					SetState(States.Idle); 
				}
			}
		}
	}

	void SetState(States aState)
	{
		m_SM.SetState (aState); 
	}

	bool IsCurrentState(States aState)
	{
		return (aState == CurrentState()); 
	}

	States CurrentState()
	{
		return (States)m_SM.CurrentState; 
	}

	void SetBabyTortoolVisibility(bool aVisible)
	{
		m_Renderer.enabled = aVisible; 
		// we use find with inactive because blob shadow is a child of this GO, 
		// and when invisibility is set to false, we want disable it
		// and when visibility is set to true (init) we want to enable it
		List<BlobShadow> BlobShadowList = new List<BlobShadow>(); 
		gameObject.GetComponentsInChildren<BlobShadow>(true, BlobShadowList); 
		foreach(BlobShadow BS in BlobShadowList)
		{
			BS.gameObject.SetActive(aVisible); 
		}
	}

	void EnableCurrentWashFX(bool aEnable)
	{
		EnableWashFX(aEnable, m_WashFXGO[m_WashLocator.m_washFXIndex]);
	}
	
	void EnableWashFX(bool aEnable, GameObject aWashFXGO)
	{
		ParticleSystem[] lWashFX = aWashFXGO.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem lWash in lWashFX)
		{
			lWash.enableEmission = aEnable;
		}
	}

	void SetWashFXAngle()
	{
		Vector3 lWashRnd = new Vector3();
		
		// Each axis is drawn independently, in degrees, between the locator's min and max; min
		// (0,-10,0) and max (0,10,0) give a yaw within plus or minus 10 degrees.
		lWashRnd.x = Random.Range(m_WashLocator.m_AngleOffsetMin.x, m_WashLocator.m_AngleOffsetMax.x);
		lWashRnd.y = Random.Range(m_WashLocator.m_AngleOffsetMin.y, m_WashLocator.m_AngleOffsetMax.y);
		lWashRnd.z = Random.Range(m_WashLocator.m_AngleOffsetMin.z, m_WashLocator.m_AngleOffsetMax.z);
		
		Quaternion lWashRotationOffset = Quaternion.Euler(lWashRnd);
		
		m_WashFXGO[m_WashLocator.m_washFXIndex].transform.localRotation = m_DefaultWashFXRotation * lWashRotationOffset;
	}

	WashLocators GetWashLocator(string aTCharacterName)
	{
		// Uses an exact, case-sensitive match, and the first matching locator wins.
		return m_Locators.Find(x => string.Equals(x.m_TCharacterName, aTCharacterName)); 
	}
	public bool CanWashCharacter(string aTCharacterName)
	{
		if (string.IsNullOrEmpty(aTCharacterName))
			return false; 
		return (GetWashLocator(aTCharacterName) != null); 
	}

	/// <summary>
	/// Only sets a flag, which the Washing state reads on its next update.
	/// </summary>
	public void TriggerEndWash()
	{
		m_EndWashTriggered = true; 
	}

	//////////////////////////////////////////////////////////////////////////
	// RECEIVER FROM ANIMATION, DON'T RENAME UNLESS SPECIFIED 
	void OnTriggerMoveBackAnimEvent()
	{
		m_MoveBackTriggered = true; 
	}

	void OnTriggerWashFXAnimEvent()
	{
		if (!m_WashFXTriggered) {
			m_WashFXTriggered = true;
			EnableCurrentWashFX(true);
		}
	}
}
