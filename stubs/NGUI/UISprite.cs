// Stand-in for NGUI's UISprite: keeps its sprite name, draws nothing.
public class UISprite : UIBasicSprite
{
	public string spriteName;
}
