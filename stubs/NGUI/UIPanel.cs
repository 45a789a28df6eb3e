// Stand-in for NGUI's UIPanel: keeps its alpha and camera (mCam is public in the game's NGUI copy), draws nothing.
using UnityEngine;

public class UIPanel : UIRect
{
	public Camera mCam;

	[SerializeField]
	private float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}
}
