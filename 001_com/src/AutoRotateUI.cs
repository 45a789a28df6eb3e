/*
 * Rotates the transform by m_SpeedRotation degrees every frame, not scaled by frame time.
 */
using UnityEngine;

public class AutoRotateUI : MonoBehaviour 
{
	public Vector3 m_SpeedRotation;

	private void Update () 
	{
		transform.Rotate( m_SpeedRotation );
	}
}
