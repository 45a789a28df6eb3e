// Stand-in for NGUI's UILabel: keeps its text, draws nothing.
public class UILabel : UIWidget
{
	public string text = "";
}
