// Stand-in for NGUI's UIProgressBar: keeps its value (0..1), fills its foreground sprite to it, and runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private float mValue = 1f;

	[SerializeField]
	protected UIWidget mFG;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (mFG is UIBasicSprite) ((UIBasicSprite)mFG).fillAmount = v;
			EventDelegate.Execute(onChange);
		}
	}
}
