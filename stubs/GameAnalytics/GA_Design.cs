// Stand-in for the GameAnalytics SDK's GA_Design: logs each design event and keeps it in Sent.
using System.Collections.Generic;
using UnityEngine;

public class GA_Design
{
	public struct SentEvent
	{
		public string EventName;
		public float? Value;
	}

	/// <summary>The events sent so far, oldest first.</summary>
	public readonly List<SentEvent> Sent = new List<SentEvent>();

	public void NewEvent(string eventName)
	{
		Sent.Add(new SentEvent { EventName = eventName });
		Debug.Log("GA design event: " + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		Sent.Add(new SentEvent { EventName = eventName, Value = eventValue });
		Debug.Log("GA design event: " + eventName + " = " + eventValue);
	}
}
