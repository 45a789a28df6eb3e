/*
 * One serializable event: a type stored as the enum member's name, and a parameters object whose
 * subclass depends on whether the event is a Poi or an Ad event.
 */
using System;

[Serializable]
public class DSPEvent
{
// Parameters
	public string type;
	public DSPParametersEvent parameters;

// Methods
	public DSPEvent() { }

	static public DSPEvent CreateDSPEventPoi(DSPEventType aType, string aUniqueId, string aLocationProvider, string aCompany)
	{
		DSPEvent rDSPEvent = new DSPEvent();
		// ToString on an enum gives the member name, so the type travels as text.
		rDSPEvent.type = aType.ToString();
		DSPEventParametersPoi lParameter = new DSPEventParametersPoi();
		lParameter.poiId = aUniqueId;
		lParameter.locationProvider = aLocationProvider;
		lParameter.company = aCompany;
		// Held through the base type; company is set by both builders.
		rDSPEvent.parameters = lParameter;
		return rDSPEvent;
	}

	static public DSPEvent CreateDSPEventAd(DSPEventType aType, string aUniqueId, string aCompany)
	{
		DSPEvent rDSPEvent = new DSPEvent();
		rDSPEvent.type = aType.ToString();
		DSPEventParametersAd lParameter = new DSPEventParametersAd();
		lParameter.adId = aUniqueId;
		lParameter.company = aCompany;
		rDSPEvent.parameters = lParameter;
		return rDSPEvent;
	}
}
