using System;
using UnityEngine;

/// <summary>
/// Moves a UI anchor (its local position) from m_StartPosition to m_TargetPosition or back, in m_Duration seconds;
/// OnMoveCompleted is raised when it gets there.
/// </summary>
public class MoveAnchorUI : MonoBehaviour
{
	public Vector3 m_StartPosition;
	public Vector3 m_TargetPosition;
	public float m_Duration = 0.3f;

	public event Action OnMoveCompleted;

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Elapsed;
	private bool m_IsMoving;

	public void MoveStartToTarget()
	{
		Move(m_StartPosition, m_TargetPosition);
	}

	public void MoveTargetToStart()
	{
		Move(m_TargetPosition, m_StartPosition);
	}

	private void Move(Vector3 aFrom, Vector3 aTo)
	{
		m_From = aFrom;
		m_To = aTo;
		m_Elapsed = 0f;
		m_IsMoving = true;
		transform.localPosition = aFrom;
	}

	private void Update()
	{
		if (!m_IsMoving)
			return;
		m_Elapsed += Time.deltaTime;
		float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
		transform.localPosition = Vector3.Lerp(m_From, m_To, t);
		if (t >= 1f)
		{
			m_IsMoving = false;
			if (OnMoveCompleted != null)
				OnMoveCompleted();
		}
	}
}
