/*
 * Cheat holding a float that the console raises, lowers or sets directly; every change stores the
 * new value in mDefaultValue and passes it to the callback.
 */
using BelmeZa;

using UnityEngine;

public class CheatNumericValue : AbstractCheat
{
	public delegate void NumericValueDelegate(float aInputValue);

	public event NumericValueDelegate OnCallback;

	/// <summary>
	/// The current value, not only the starting one: ExecuteUp, ExecuteDown and ExecuteChange all
	/// overwrite it.
	/// </summary>
	private float mDefaultValue;
	private float mStepValue;

	public CheatNumericValue(string aTitle, float aDefaultValue, float aStepValue) : base(aTitle)
	{
		mDefaultValue = aDefaultValue;
		mStepValue = aStepValue;
	}

	public static CheatNumericValue Create(string aTitle, NumericValueDelegate aCallback, float aDefaultValue, float aStepValue)
	{
		CheatNumericValue lCheat = new CheatNumericValue(aTitle, aDefaultValue, aStepValue);
		lCheat.OnCallback += aCallback;

		return lCheat;
	}

	public override ECheatType CheatType
	{
		get { return ECheatType.NumericValue; }
	}

	public float DefaultValue
	{
		get { return mDefaultValue; }
	}

	public override void Execute()
	{
		Logger.Log.Error("You should always use ExecuteUp or ExecuteDown");
	}

	public void ExecuteUp()
	{
		// Example: starting at 1 with step 0.5, one ExecuteUp gives 1.5, and two ExecuteDown calls
		// after that give 0.5.
		mDefaultValue += mStepValue;

		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}

	public void ExecuteDown()
	{
		mDefaultValue -= mStepValue;

		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}

	public void ExecuteChange(float aValue)
	{
		// Takes the value as given, with no step rounding.
		mDefaultValue = aValue;

		if (OnCallback != null)
		{
			OnCallback(mDefaultValue);
		}
	}
}
