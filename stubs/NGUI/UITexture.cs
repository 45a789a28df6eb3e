// Stand-in for NGUI's UITexture: keeps its texture and UV rectangle, draws nothing.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
