/*
 * Names a behaviour node: its blackboard's character name, and type plus display name.
 */
using UnityEngine;
using allalor.common.patterns;

public partial class BehaviorBase 
{
	protected string CharacterName()
	{
		return m_BlackBoard.CharacterName;
	}

	public override string ToString()
	{
		return BehaviorType + " - " + m_DisplayName;
	}
}
