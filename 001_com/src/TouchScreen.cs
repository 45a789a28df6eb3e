/*
 * Draws a trail under each finger on the screen. Each frame Update reads the current touches and
 * matches them with last frame's by finger id. It releases the trail of every lifted finger and
 * plays the touch icon animation where that finger was, carries trails over for fingers still down
 * and spawns new ones for new fingers. The current list then replaces the old one and each trail
 * is placed at its finger's position inside the m_ScreenSize area.
 */
using System.Collections.Generic;
using UnityEngine;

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
		List<TouchInfo> currentTouches = TouchPositions();
		foreach (TouchInfo previousTouch in m_ListTouch)
		{
			bool stillDown = false;
			foreach (TouchInfo currentTouch in currentTouches)
			{
				if (currentTouch.m_UniqueIndex == previousTouch.m_UniqueIndex)
				{
					stillDown = true;
					break;
				}
			}
			if (!stillDown)
			{
				DestroyOldTrail(previousTouch);
				m_TouchIcon.transform.localPosition = TouchToScreenPosition(previousTouch.m_Position);
				ActivateAnimation();
			}
		}
		foreach (TouchInfo currentTouch in currentTouches)
		{
			bool wasDown = false;
			foreach (TouchInfo previousTouch in m_ListTouch)
			{
				if (currentTouch.m_UniqueIndex == previousTouch.m_UniqueIndex)
				{
					// Each frame builds fresh TouchInfo objects, so the trail has to be copied
					// over or this finger would lose it.
					currentTouch.m_TrailGo = previousTouch.m_TrailGo;
					wasDown = true;
					break;
				}
			}
			if (!wasDown)
			{
				CreateNewTrail(currentTouch);
			}
		}
		m_ListTouch = currentTouches;
		SetPosition();
	}

	private void DestroyOldTrail(TouchInfo aTouchInfo)
	{
		if (aTouchInfo.m_TrailGo != null)
		{
			SwipePool swipePool = aTouchInfo.m_TrailGo.GetComponent<SwipePool>();
			// Trails without a SwipePool are not removed here.
			if (swipePool != null)
			{
				swipePool.TryDispose();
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
		foreach (TouchInfo touch in m_ListTouch)
		{
			Vector3 screenPosition = TouchToScreenPosition(touch.m_Position);
			if (touch.m_TrailGo != null)
			{
				touch.m_TrailGo.transform.localPosition = screenPosition;
			}
		}
	}

	private Vector3 TouchToScreenPosition(Vector2 aVector2)
	{
		// Clamps pixels to the screen, maps to 0..1 and centres in the widget: with a 1000 px wide
		// screen and a 500 wide texture, x = 250 gives 0.25, then 500 * 0.25 - 250 = -125.
		float xRatio = Mathf.Min(Mathf.Max(0f, aVector2.x), Screen.width) / Screen.width;
		float yRatio = Mathf.Min(Mathf.Max(0f, aVector2.y), Screen.height) / Screen.height;
		return new Vector3(m_ScreenSize.width * xRatio - m_ScreenSize.width / 2, m_ScreenSize.height * yRatio - m_ScreenSize.height / 2, -10f);
	}

	private void ActivateAnimation()
	{
		AutoAlphaUI autoAlpha = m_TouchIcon.GetComponent<AutoAlphaUI>();
		if (autoAlpha != null)
		{
			autoAlpha.PlayStartToTarget(aStopAtEnd: false);
			autoAlpha.StopNextStartValue();
		}
		AutoScaleUI autoScale = m_TouchIcon.GetComponent<AutoScaleUI>();
		if (autoScale != null)
		{
			autoScale.StartScale();
		}
	}

	private List<TouchInfo> TouchPositions()
	{
		List<TouchInfo> result = new List<TouchInfo>();
		foreach (Touch touch in Input.touches)
		{
			result.Add(new TouchInfo(touch.position, touch.fingerId));
		}
		return result;
	}
}
