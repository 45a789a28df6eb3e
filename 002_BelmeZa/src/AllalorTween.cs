using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays named tweens. Each entry of m_Tweens moves one property of a target (this object when none): the alpha
/// of its UIRect (the x of the values), its local position or its local scale, from m_From to m_To in m_Duration
/// seconds after m_Delay. Play(name) starts every entry of that name; Play() those of the first entry's name. An
/// entry's m_OnFinished handlers run when it gets to its end.
/// </summary>
public class AllalorTween : MonoBehaviour
{
	public enum TweenProperty
	{
		Alpha,
		Position,
		Scale,
	}

	[Serializable]
	public class Tween
	{
		public string m_Name;
		public GameObject m_Target;
		public TweenProperty m_Property;
		public Vector3 m_From;
		public Vector3 m_To;
		public float m_Duration;
		public float m_Delay;
		public List<EventDelegate> m_OnFinished = new List<EventDelegate>();
	}

	public List<Tween> m_Tweens = new List<Tween>();

	private readonly List<KeyValuePair<Tween, float>> m_Playing = new List<KeyValuePair<Tween, float>>();

	public void Play()
	{
		if (m_Tweens.Count > 0)
			Play(m_Tweens[0].m_Name);
	}

	public void Play(string aName)
	{
		foreach (Tween tween in m_Tweens.FindAll(t => t.m_Name == aName))
		{
			m_Playing.RemoveAll(p => p.Key == tween);
			m_Playing.Add(new KeyValuePair<Tween, float>(tween, Time.time));
			Apply(tween, 0f);
		}
	}

	public void StopAll()
	{
		m_Playing.Clear();
	}

	/// <summary>
	/// Seconds until every entry of that name is done (its delay and duration).
	/// </summary>
	public float GetTweenDuration(string aName)
	{
		float duration = 0f;
		foreach (Tween tween in m_Tweens.FindAll(t => t.m_Name == aName))
			duration = Mathf.Max(duration, tween.m_Delay + tween.m_Duration);
		return duration;
	}

	private void Update()
	{
		foreach (KeyValuePair<Tween, float> playing in m_Playing.ToArray())
		{
			Tween tween = playing.Key;
			float elapsed = Time.time - playing.Value - tween.m_Delay;
			float t = tween.m_Duration > 0f ? Mathf.Clamp01(elapsed / tween.m_Duration) : (elapsed >= 0f ? 1f : 0f);
			Apply(tween, t);
			if (t >= 1f && m_Playing.Remove(playing))
				EventDelegate.Execute(tween.m_OnFinished);
		}
	}

	private void Apply(Tween aTween, float aTime)
	{
		GameObject target = aTween.m_Target != null ? aTween.m_Target : gameObject;
		Vector3 value = Vector3.Lerp(aTween.m_From, aTween.m_To, aTime);
		switch (aTween.m_Property)
		{
			case TweenProperty.Alpha:
				UIRect rect = target.GetComponent<UIRect>();
				if (rect != null)
					rect.alpha = value.x;
				break;
			case TweenProperty.Position:
				target.transform.localPosition = value;
				break;
			case TweenProperty.Scale:
				target.transform.localScale = value;
				break;
		}
	}
}
