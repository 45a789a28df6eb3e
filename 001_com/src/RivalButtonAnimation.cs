/*
 * Enables objects and moves an anchor out on start. On stop it moves the anchor back, stops the
 * alpha animations and disables the objects when the move completes. The flag makes repeated calls
 * no-ops.
 */
using UnityEngine;
using System.Collections.Generic;

public class RivalButtonAnimation : MonoBehaviour 
{
	public List<GameObject> m_GoToEnable;
	public MoveAnchorUI m_AnchorToMove;
	public List<AutoAlphaUI> m_AlphaAnim;
	
	private bool m_IsRivalEnabled;

	void Start()
	{

	}

	void Update()
	{
	
	}

	public void StartRivalButton()
	{
		if(!m_IsRivalEnabled)
		{
			m_IsRivalEnabled = true;
			// Drops a pending completion handler from an earlier stop, so the objects are not
			// disabled after this start.
			m_AnchorToMove.OnMoveCompleted -= OnMoveCompleted;
			EnableGo(true);
			m_AnchorToMove.MoveStartToTarget();
		}
	}

	public void StopRivalButton()
	{
		if(m_IsRivalEnabled)
		{
			m_IsRivalEnabled = false;
			
			m_AnchorToMove.MoveTargetToStart();
			foreach(AutoAlphaUI alpha in m_AlphaAnim)
			{
				alpha.StopNextStartValue();
			}

			m_AnchorToMove.OnMoveCompleted += OnMoveCompleted;
		}
	}

	private void OnMoveCompleted()
	{
		m_AnchorToMove.OnMoveCompleted -= OnMoveCompleted;
		EnableGo(false);
	}

	private void EnableGo(bool aIsEnabled)
	{
		foreach(GameObject go in m_GoToEnable)
		{
			go.SetActive(aIsEnabled);
		}
	}
}
