/*
 * Scroll row that shows its string data model in a label and blanks it on return to the pool.
 */
using UnityEngine;

public class ContentLevelScroll : ScrollableRenderer
{
    public UILabel m_MyText;

    public override void OnUnPool(object a_DataModel)
    {
        base.OnUnPool(a_DataModel);
        m_MyText.text = (string)a_DataModel;
    }

    public override void OnPool()
    {
        base.OnPool();
        m_MyText.text = string.Empty;
    }
}
