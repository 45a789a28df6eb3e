/// <summary>
/// Holds a scroll list child together with the scale value computed for it.
/// </summary>
public class ResizingUIScrollItem
{
	public float m_Scale;
	public UIScrollList.ChildData m_Child;

	public ResizingUIScrollItem(float aScale, UIScrollList.ChildData aChild)
	{
		m_Scale = aScale;
		m_Child = aChild;
	}

}
