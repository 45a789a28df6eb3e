using BelmeZa;

/// <summary>
/// An entry of a UIScrollList: the renderer prefab that shows it and the info given to that renderer.
/// </summary>
public class DataModelScroll
{
	public RData m_RendererModel;
	public object m_InfoModel;

	public DataModelScroll(RData aRendererModel, object aInfoModel)
	{
		m_RendererModel = aRendererModel;
		m_InfoModel = aInfoModel;
	}
}
