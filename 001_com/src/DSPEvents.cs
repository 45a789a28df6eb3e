/*
 * Payload that attaches a session id to an events array; each builder creates the event through
 * DSPEvent and wraps it in a one-element array.
 */
using System;

/// <summary>
/// One anonymous event per push.
/// </summary>
[Serializable]
public class DSPEvents
{
// Parameters
	public string sessionId;
	public DSPEvent[] events;

// Methods
	public DSPEvents() { }

	static public DSPEvents CreateDSPEventPoi(string aSessionId, DSPEventType aType, string aUniqueId, string aLocationProvider, string aCompany)
	{
		DSPEvents rDSPEvents = new DSPEvents();
		rDSPEvents.sessionId = aSessionId;
		DSPEvent lDSPEvent = DSPEvent.CreateDSPEventPoi(aType, aUniqueId, aLocationProvider, aCompany);
		// Always a single entry, built from the same arguments the caller passed.
		rDSPEvents.events = new DSPEvent[] { lDSPEvent };
		return rDSPEvents;
	}

	static public DSPEvents CreateDSPEventAd(string aSessionId, DSPEventType aType, string aUniqueId, string aCompany)
	{
		DSPEvents rDSPEvents = new DSPEvents();
		rDSPEvents.sessionId = aSessionId;
		DSPEvent lDSPEvent = DSPEvent.CreateDSPEventAd(aType, aUniqueId, aCompany);
		rDSPEvents.events = new DSPEvent[] { lDSPEvent };
		return rDSPEvents;
	}
}
