/*
 * Tracks focus on one rock or ore object. StartFocus stores the destination, snapshots the rock's
 * current position and sets the focus flag. StopFocus only clears the flag, so the destination and
 * start position stay readable afterwards.
 */
using UnityEngine;

public class FocusRockInfo
{	
	#region Private Members
	private GameObject m_RockRef;
	private Vector3 m_DestinationPosition;
	public Vector3 m_RockPositionAtFocusStart;
	private bool m_HasFocus = false;
	private bool m_IsOre  = false;
	
	#endregion
	
	
	#region ConstrucorSection
	
	public FocusRockInfo(GameObject aRock, bool aIsOre = false)
	{
		m_RockRef = aRock;
		m_HasFocus = false;
		m_IsOre = aIsOre;
	}
	
	#endregion
	
	
	#region Methods Section
	
	public void StartFocus(Vector3 aDestinationPosition)
	{		
		m_DestinationPosition = aDestinationPosition;
		m_RockPositionAtFocusStart = m_RockRef.transform.position;
		m_HasFocus = true;
	}
	
	public void StopFocus()
	{
		m_HasFocus = false;
	}
	
	/// <summary>
	/// Existence means being in the ore manager's list when built as ore, and in the rock manager's
	/// list otherwise.
	/// </summary>
	public bool IsRockExist()
	{
		if (m_IsOre)
		{
			return OreManager.Instance.ExistingOre.Contains(m_RockRef);
		}
		return RockManager.Instance.ExistingRocks.Contains(m_RockRef);
	}
	
	#endregion 
	
	
	#region Accessor
	public bool HasFocus
	{
		get
		{
			return m_HasFocus;
		}
	}
	
	public GameObject Rock
	{
		get 
		{
			return m_RockRef;
		}
	}
	
	public Vector3 Destination
	{
		get 
		{
			return m_DestinationPosition;
		}
		set 
		{
			m_DestinationPosition = value;
		}
	}
	
	#endregion
}
