/*
 * Parameter classes for events: the base carries company, and the Poi and Ad subclasses each add
 * their own id field, with Poi also adding locationProvider.
 */
using System;

[Serializable]
public class DSPParametersEvent
{
// Parameters
	public string company;

//Methods
	public DSPParametersEvent() { }
}

[Serializable]
public class DSPEventParametersPoi : DSPParametersEvent
{
// Parameters
	public string poiId;
	public string locationProvider;

	//Methods
	public DSPEventParametersPoi() { }
}

[Serializable]
public class DSPEventParametersAd : DSPParametersEvent
{
// Parameters
	public string adId;

	//Methods
	public DSPEventParametersAd() { }
}
