/*
 * Cheat that stores an object at construction and hands it to its callback on each Execute, so one
 * delegate can serve several cheats with different arguments.
 */
using UnityEngine;

public class CheatCallbackObject : AbstractCheat
{
	public delegate void CallbackObjectDelegate(object aObject);

	public event CallbackObjectDelegate OnCallback;

	/// <summary>
	/// Fixed for the cheat's lifetime and passed unchanged on every Execute.
	/// </summary>
	private object m_Object;

	public CheatCallbackObject(string aTitle, object aObject) : base(aTitle)
	{
		m_Object = aObject;
	}

	public static CheatCallbackObject Create(string aTitle, CallbackObjectDelegate aCallback, object aObject)
	{
		CheatCallbackObject lCheat = new CheatCallbackObject(aTitle, aObject);
		lCheat.OnCallback += aCallback;

		return lCheat;
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.CallbackObject; }
	}

	public override void Execute()
	{
		if (OnCallback != null)
		{
			OnCallback(m_Object);
		}
	}
}
