using System;
using System.Collections.Generic;

/// <summary>
/// Finite-state machine over the values of an enum. A state may have an action for each TypeActionState. SetState
/// changes state at once: the current state's OnExit (NextState is then the state coming), then the new state's
/// OnEnter. SMUpdate and SMFixedUpdate run the current state's Update and FixedUpdate actions. CurrentState is -1
/// before the first SetState.
/// </summary>
public class StateMachine
{
	public enum TypeActionState
	{
		OnEnter,
		Update,
		FixedUpdate,
		OnExit,
	}

	private readonly Dictionary<int, Action[]> m_States = new Dictionary<int, Action[]>();

	public int CurrentState { get; private set; }

	public int NextState { get; private set; }

	public StateMachine()
	{
		CurrentState = -1;
		NextState = -1;
	}

	public void AddStates(params Enum[] aStates)
	{
		foreach (Enum state in aStates)
			Actions(state);
	}

	public void AddState(Enum aState, TypeActionState aWhen, Action aAction)
	{
		Actions(aState)[(int)aWhen] = aAction;
	}

	public void SetState(Enum aState)
	{
		NextState = Convert.ToInt32(aState);
		Run(CurrentState, TypeActionState.OnExit);
		CurrentState = NextState;
		Run(CurrentState, TypeActionState.OnEnter);
	}

	public void SMUpdate()
	{
		Run(CurrentState, TypeActionState.Update);
	}

	public void SMFixedUpdate()
	{
		Run(CurrentState, TypeActionState.FixedUpdate);
	}

	private Action[] Actions(Enum aState)
	{
		int key = Convert.ToInt32(aState);
		Action[] actions;
		if (!m_States.TryGetValue(key, out actions))
		{
			actions = new Action[4];
			m_States[key] = actions;
		}
		return actions;
	}

	private void Run(int aState, TypeActionState aWhen)
	{
		Action[] actions;
		if (m_States.TryGetValue(aState, out actions) && actions[(int)aWhen] != null)
			actions[(int)aWhen]();
	}
}
