/*
 * Each LateUpdate casts a ray straight down from a leg and gives a WheelFXSpawner the terrain
 * type, contact point and the character's rotation. A hit body carrying a DecorDataMeshLiquidPool
 * counts as tar, any other hit as rock, and no hit as none; without a hit the position falls back
 * to the ray's end.
 */
using UnityEngine;

public class ReptoolTreadFXLocator : MonoBehaviour
{
	public Transform m_Character;
	public Transform m_Leg;
	
	public float m_RaycastLenght;
	public LayerMask m_EnvironmentLayer;
	
	public WheelFXSpawner m_FXSpawner;
	
	private bool m_TouchingFloor;
	private RaycastHit m_FloorHit;
	
	
	private void OnEnable()
	{
		// Disables itself when either transform is unset, so the ray never runs without them.
		if(m_Character == null || m_Leg == null)
		{
			this.enabled = false;
			return;
		}
	}
	
	private void LateUpdate()
	{
		CheckTouchingFloor();
		
		UpdateFX();
	}
	
	private void UpdateFX()
	{
		if(m_FXSpawner != null)
		{
			m_FXSpawner.CurrentTerrain = GetFloorType();
			m_FXSpawner.FXPosition = GetFXPosition();
			m_FXSpawner.FXRotation = GetFXRotation();
		}
	}
	
	private ETerrainType GetFloorType()
	{
		if(m_TouchingFloor)
		{
			if(m_FloorHit.rigidbody != null && m_FloorHit.rigidbody.gameObject.GetComponent<DecorDataMeshLiquidPool>() != null)
			{
				return ETerrainType.TAR;
			}
			else
				return ETerrainType.ROCK;
		}
		
		return ETerrainType.NONE;
	}
	
	private void CheckTouchingFloor()
	{
		float lRayLenght = m_RaycastLenght;
		
		m_TouchingFloor = Physics.Raycast(m_Leg.position, Vector3.down, out m_FloorHit, lRayLenght, m_EnvironmentLayer);	
	}
	
	private Vector3 GetFXPosition()
	{
		if(m_TouchingFloor)
		{
			return m_FloorHit.point;
		}
		else
		{
			return m_Leg.position + m_RaycastLenght * Vector3.down;
		}
	}
	
	private Quaternion GetFXRotation()
	{
		return m_Character.rotation;
	}
}
