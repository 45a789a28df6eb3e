using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws one trail per finger and pulses the touch icon where a finger lifts.
/// </summary>
public class TouchScreen : BelmeZa.UIScreen
{
	public GameObject m_TouchIcon;

	public UITexture m_ScreenSize;

	public ObjectSpawnerRData m_TrailSpawner;

	public Transform m_TrailContainer;

	private List<TouchInfo> m_ListTouch;

	private void Awake()
	{
		m_ListTouch = new List<TouchInfo>();
	}

	private void Update()
	{
		// Touches are matched across frames by fingerId.
		List<TouchInfo> list = TouchPositions();
		foreach (TouchInfo item in m_ListTouch)
		{
			bool flag = false;
			foreach (TouchInfo item2 in list)
			{
				if (item2.m_UniqueIndex == item.m_UniqueIndex)
				{
					flag = true;
					break;
				}
			}
			// A finger gone since last frame releases its trail and moves the icon to its last
			// known position.
			if (!flag)
			{
				DestroyOldTrail(item);
				m_TouchIcon.transform.localPosition = TouchToScreenPosition(item.m_Position);
				ActivateAnimation();
			}
		}
		foreach (TouchInfo item3 in list)
		{
			bool flag2 = false;
			foreach (TouchInfo item4 in m_ListTouch)
			{
				if (item3.m_UniqueIndex == item4.m_UniqueIndex)
				{
					// A finger still down keeps the trail it had in the previous frame.
					item3.m_TrailGo = item4.m_TrailGo;
					flag2 = true;
					break;
				}
			}
			if (!flag2)
			{
				CreateNewTrail(item3);
			}
		}
		m_ListTouch = list;
		SetPosition();
	}

	private void DestroyOldTrail(TouchInfo aTouchInfo)
	{
		if (aTouchInfo.m_TrailGo != null)
		{
			SwipePool component = aTouchInfo.m_TrailGo.GetComponent<SwipePool>();
			if (component != null)
			{
				component.TryDispose();
				aTouchInfo.m_TrailGo = null;
			}
		}
	}

	private void CreateNewTrail(TouchInfo aTouchInfo)
	{
		aTouchInfo.m_TrailGo = m_TrailSpawner.SpawnRandom(m_TrailContainer);
	}

	private void SetPosition()
	{
		foreach (TouchInfo item in m_ListTouch)
		{
			Vector3 vector = TouchToScreenPosition(item.m_Position);
			if (item.m_TrailGo != null)
			{
				item.m_TrailGo.transform.localPosition = vector;
			}
		}
	}

	private Vector3 TouchToScreenPosition(Vector2 aVector2)
	{
		// Clamps to the screen, maps to 0..1, then centres on m_ScreenSize. Example: on a
		// 1920-wide screen, x 480 with width 1000 gives 0.25*1000-500 = -250.
		float num = Mathf.Min(Mathf.Max(0f, aVector2.x), Screen.width) / Screen.width;
		float num2 = Mathf.Min(Mathf.Max(0f, aVector2.y), Screen.height) / Screen.height;
		return new Vector3(m_ScreenSize.width * num - m_ScreenSize.width / 2, m_ScreenSize.height * num2 - m_ScreenSize.height / 2, -10f);
	}

	private void ActivateAnimation()
	{
		AutoAlphaUI component = m_TouchIcon.GetComponent<AutoAlphaUI>();
		if (component != null)
		{
			component.PlayStartToTarget(aStopAtEnd: false);
			component.StopNextStartValue();
		}
		AutoScaleUI component2 = m_TouchIcon.GetComponent<AutoScaleUI>();
		if (component2 != null)
		{
			component2.StartScale();
		}
	}

	private List<TouchInfo> TouchPositions()
	{
		List<TouchInfo> list = new List<TouchInfo>();
		Touch[] touches = Input.touches;
		foreach (Touch touch in touches)
		{
			list.Add(new TouchInfo(touch.position, touch.fingerId));
		}
		return list;
	}
}
