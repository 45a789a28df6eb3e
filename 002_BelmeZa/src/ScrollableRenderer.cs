using UnityEngine;

/// <summary>
/// Base of the item renderers of a UIScrollList, which it pools: OnUnPool shows it with the info of an entry,
/// OnPool puts it away. Subclasses fill and clear their view and call the base.
/// </summary>
public class ScrollableRenderer : MonoBehaviour
{
	public virtual void OnUnPool(object aDataModel)
	{
		gameObject.SetActive(true);
	}

	public virtual void OnPool()
	{
		gameObject.SetActive(false);
	}
}
