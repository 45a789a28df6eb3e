using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Horizontal scroll list that rescales each child by its X distance from the camera; children near
/// the centre grow, the rest shrink to a fixed side scale.
/// </summary>
public class ResizingUIScroll : UIScrollList 
{
	public Action<List<ResizingUIScrollItem>> OnUpdateScrollItem = (a) => {  };

	public float m_MinimumSideScale = 0.5f;
	public float m_MaxScaleToUpdate = 0.8f;

	/*
	 * Resizing only in X. Don't know if it will work in Y
	 */ 
	protected override void LateUpdate()
	{
		base.LateUpdate();

		// fint min/max
		float min = float.MaxValue;
		float max = float.MinValue;
		foreach(UIScrollList.ChildData data in m_Children)
		{
			if(data.m_Model != null)
			{
				float curX = data.m_Model.transform.position.x;
				min = Mathf.Min(min,curX);
				max = Mathf.Max(max,curX);
			}
		}

		// check wich is more close to middle - work only on X
		float width = max - min;
		List<ResizingUIScrollItem> theUpdateList = new List<ResizingUIScrollItem>();
		foreach(ChildData data in m_Children)
		{
			if(data.m_Model != null)
			{
				float scale = 0;
				// With one child, or all children at the same X, the spread is zero and the scale
				// becomes 1.
				if(width != 0)
				{
					// Distance is divided by the spread of child X positions, so a child one full
					// spread from the camera gets 0 and then scale 0 after inversion. Example:
					// spread 10, offset 2 gives 0.2, so scale 0.8.
					scale = Mathf.Abs((data.m_Model.transform.position.x - m_Cam.transform.position.x)/width);
				}
				//higher value, higher scale
				scale = 1 - scale;

				// Items at or below the threshold snap to the side scale and are left out of the
				// callback list, so listeners only see items near the centre.
				if(scale <= m_MaxScaleToUpdate)
				{
					scale = m_MinimumSideScale;
				}
				else
				{
					theUpdateList.Add(new ResizingUIScrollItem(scale,data));
				}
				
				data.m_Model.transform.localScale = new Vector3(scale,scale,1f);
			}
		}

		//sort
		theUpdateList.Sort(ResizingUIScrollItemByScale);
		
		OnUpdateScrollItem(theUpdateList);
	}

	private static int ResizingUIScrollItemByScale(ResizingUIScrollItem a, ResizingUIScrollItem b)
	{
		// Largest scale first. The difference is scaled by 100 and truncated, so items within 0.01
		// of each other compare as equal and keep no set order.
		return (int)((b.m_Scale-a.m_Scale) * 100.0f);
	}
}
