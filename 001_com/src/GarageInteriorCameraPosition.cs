/*
 * Returns the camera anchor for a character name by a linear search of a serialized list. The
 * first entry whose name matches wins, and any unmatched name falls back to m_DefaultCameraRef.
 */
using System.Collections.Generic;
using UnityEngine;

public class GarageInteriorCameraPosition : MonoBehaviour 
{
	public Transform m_DefaultCameraRef;
	public List<GarageInteriorCameraRef>	m_ListCameraRef;

	public Transform GetCameraPositionByCharacterName(string aCharacterName)
	{
		foreach (GarageInteriorCameraRef lCameraRef in m_ListCameraRef)
		{
			if (lCameraRef.m_CharacterName == aCharacterName)
			{
				return lCameraRef.m_TargetTransform;
			}
		}
		
		return m_DefaultCameraRef;
	}
}

[System.Serializable]
public class GarageInteriorCameraRef
{
	public string m_CharacterName;
	public Transform m_TargetTransform;
}
