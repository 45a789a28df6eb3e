// Stand-in for NGUI's UIBasicSprite: keeps its fill amount, draws nothing.
public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}
