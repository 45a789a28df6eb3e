/*
 * Plays a reptool repair sequence on a dino as a small state machine run from Update. Init filters
 * the inspector's repair setups down to those the character template lists and hides the reptool;
 * PlayRandomRepairAnim picks one, starts the intro state and saves the camera pose. Update then
 * follows the animator's base layer from intro to the chosen repair state, with an optional camera
 * cut, then to the outro, reporting progress and each step to the RepairInteraction before
 * restoring the camera and default state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.dinotrux.character;


public class ReptoolRepairBehavior : MonoBehaviour
{
	
	[Serializable]
	public class RepairSetup
	{
		public string m_RepairStateName;
		public Transform m_CameraCutTrans;
	}
	
	public string m_DefaultStateName = "DefaultRepairState";
	
	public Animator m_Animator;
	public Renderer m_ReptoolRenderer;
	
	public List<RepairSetup> m_AllRepairsAvailable = new List<RepairSetup>();
	
	private List<RepairSetup> m_AvailableDinoRepairs = new List<RepairSetup>();
	
	
	private bool m_IsInit;
	private bool m_IsRepairing;
	
	private Camera m_MainCamera;
	private TCharacter m_DinoCharTemplate;
	private RepairInteraction m_DinoRepairInteraction;
	
	private int m_RepairTypeID;
	
	private Vector3 m_CameraDefaultPos;
	private Quaternion m_CameraDefaultRot;
	
	public void Init(Camera aMainCamera, TCharacter aDinoCharTemplate, RepairInteraction aDinoRepairInteraction)
	{
		m_MainCamera = aMainCamera;
		m_DinoCharTemplate = aDinoCharTemplate;
		m_DinoRepairInteraction = aDinoRepairInteraction;
		
		FindDinoRepairTypes();
		
		m_Animator.Play(m_DefaultStateName);
		SetReptoolVisibility(false);
		
		m_IsInit = true;
	}
	
	
	public void PlayRandomRepairAnim()
	{
		// Does nothing before Init or when the template allows none of the configured repairs.
		if(!m_IsInit || m_AvailableDinoRepairs.Count == 0 || m_Animator == null || m_DinoCharTemplate == null)
			return;
			
		
		// Integer Random.Range excludes the upper bound, so the index stays valid, e.g. 3 repairs
		// give 0, 1 or 2.
		m_RepairTypeID = UnityEngine.Random.Range(0, m_AvailableDinoRepairs.Count);
		
		m_DinoRepairInteraction.TriggerRepairInteraction();
		SetReptoolVisibility(true);
		m_Animator.Play(m_DinoCharTemplate.reptoolMecanimRepairInStateName);
		
		// Saved here so Update can put the camera back after any cut.
		m_CameraDefaultPos = m_MainCamera.transform.position;
		m_CameraDefaultRot = m_MainCamera.transform.rotation;
		
		m_IsRepairing = true;
	}
	
	private void Update()
	{
		if(!m_IsRepairing)
			return;
		
		AnimatorStateInfo lStateInfo = m_Animator.GetCurrentAnimatorStateInfo(0);
		
		if(lStateInfo.IsName(m_DinoCharTemplate.reptoolMecanimRepairInStateName))
		{
			// A state is treated as finished once its normalized time reaches 1.
			if (lStateInfo.normalizedTime >= 1f)
			{
				m_Animator.Play(m_AvailableDinoRepairs[m_RepairTypeID].m_RepairStateName);
				if(m_AvailableDinoRepairs[m_RepairTypeID].m_CameraCutTrans != null)
				{
					m_MainCamera.transform.position = m_AvailableDinoRepairs[m_RepairTypeID].m_CameraCutTrans.position;
					// The cut pose uses the marker's rotation turned by -90 degrees about its own
					// Y axis.
					m_MainCamera.transform.rotation = m_AvailableDinoRepairs[m_RepairTypeID].m_CameraCutTrans.rotation * Quaternion.Euler(0f, -90f, 0f);
				}
			}
		}	
		else if(lStateInfo.IsName(m_AvailableDinoRepairs[m_RepairTypeID].m_RepairStateName))
		{
			// Progress is clamped to 0..1 because normalized time can pass 1.
			m_DinoRepairInteraction.SetRepairProgression(Mathf.Clamp01(lStateInfo.normalizedTime));
			
			if (lStateInfo.normalizedTime >= 1f)
			{
				m_MainCamera.transform.position = m_CameraDefaultPos;
				m_MainCamera.transform.rotation = m_CameraDefaultRot;
				m_Animator.Play(m_DinoCharTemplate.reptoolMecanimRepairOutStateName);
				m_DinoRepairInteraction.TriggerRepairEndInteraction();
			}
		}
		else if(lStateInfo.IsName(m_DinoCharTemplate.reptoolMecanimRepairOutStateName))
		{
			if (lStateInfo.normalizedTime >= 1f)
			{
				SetReptoolVisibility(false);
				m_Animator.Play(m_DefaultStateName);
				m_IsRepairing = false;
				m_DinoRepairInteraction.EndRepairInteraction();
			}
		}
	}
	
	private void FindDinoRepairTypes()
	{
		m_AvailableDinoRepairs.Clear();
		
		foreach(RepairSetup lRepairSetup in m_AllRepairsAvailable)
		{
			// Keeps only setups whose state names the template lists, skipping duplicates.
			if(m_DinoCharTemplate.reptoolMecanimRepairStateNames.Contains(lRepairSetup.m_RepairStateName) &&
			   !m_AvailableDinoRepairs.Contains(lRepairSetup))
			{
				m_AvailableDinoRepairs.Add(lRepairSetup);
			}
		}
	}
	
	private void SetReptoolVisibility(bool aVisible)
	{
		m_ReptoolRenderer.enabled = aVisible;
		
		List<BlobShadow> lBlobShadows = new List<BlobShadow>();
		// Includes inactive children so shadows hidden earlier are found and shown again.
		this.gameObject.GetComponentsInChildren(true, lBlobShadows);
		foreach(BlobShadow lBlob in lBlobShadows)
		{
			lBlob.gameObject.SetActive(aVisible);
		}
	}
	
}
