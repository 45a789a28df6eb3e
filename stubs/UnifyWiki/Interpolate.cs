// Stand-in for the Unify-wiki Interpolate script: the easing functions the game uses and NewEase over Vector3.
using System;
using System.Collections;
using UnityEngine;

public static class Interpolate
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
	}

	/// <summary>The eased value at elapsedTime (clamped to duration), going from start by distance.</summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		switch (type)
		{
			case EaseType.EaseInSine: return EaseInSine;
			case EaseType.EaseOutSine: return EaseOutSine;
			case EaseType.EaseInOutSine: return EaseInOutSine;
			default: return Linear;
		}
	}

	/// <summary>
	/// Values from start to end over duration seconds: each MoveNext moves on by Time.deltaTime (the
	/// first gives start); after the one that gives end, MoveNext returns false.
	/// </summary>
	public static IEnumerator NewEase(Function ease, Vector3 start, Vector3 end, float duration)
	{
		Vector3 distance = end - start;
		float elapsed = 0f;
		while (true)
		{
			float t = Mathf.Min(elapsed, duration);
			yield return new Vector3(
				ease(start.x, distance.x, t, duration),
				ease(start.y, distance.y, t, duration),
				ease(start.z, distance.z, t, duration));
			if (elapsed >= duration) yield break;
			elapsed += Time.deltaTime;
		}
	}

	private static float Progress(float elapsedTime, float duration)
	{
		return duration <= 0f ? 1f : Mathf.Clamp01(elapsedTime / duration);
	}

	private static float Linear(float start, float distance, float elapsedTime, float duration)
	{
		return start + distance * Progress(elapsedTime, duration);
	}

	private static float EaseInSine(float start, float distance, float elapsedTime, float duration)
	{
		return start + distance * (1f - (float)Math.Cos(Progress(elapsedTime, duration) * (float)Math.PI / 2f));
	}

	private static float EaseOutSine(float start, float distance, float elapsedTime, float duration)
	{
		return start + distance * (float)Math.Sin(Progress(elapsedTime, duration) * (float)Math.PI / 2f);
	}

	private static float EaseInOutSine(float start, float distance, float elapsedTime, float duration)
	{
		return start + distance * (1f - (float)Math.Cos(Progress(elapsedTime, duration) * (float)Math.PI)) / 2f;
	}
}
