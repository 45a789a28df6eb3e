/*
 * Describes a device session. CreateAnonymousSessionInfo fills the app id and device details from
 * Unity's SystemInfo, trims each to a maximum length, and leaves the user id and location empty.
 * CreateAnonymousSessionInfoWithLatLong builds the same record and then adds a location. The
 * ShouldSerialize methods let a serializer that follows that naming convention skip empty location
 * fields.
 */
using System;
using UnityEngine;

[Serializable]
public class DSPSessionInfo
{
// Parameters
	public string applicationId = string.Empty;
	public string os = string.Empty;
	public string userId = string.Empty;
	public string hardware = string.Empty;
	public string deviceId = string.Empty;
	public string locationLatitude = string.Empty;
	public string locationLongitude = string.Empty;

// Methods
	public DSPSessionInfo() { }

	public bool ShouldSerializelocationLatitude()
	{
		// True only for a non-empty value, so a missing latitude is left out of the payload.
		return !string.IsNullOrEmpty(locationLatitude);
	}

	public bool ShouldSerializelocationLongitude()
	{
		return !string.IsNullOrEmpty(locationLongitude);
	}

	// Operating system length must be under 100.
	// Hardware name length must be under 200.
	// Device id length must be under 100.
	static public DSPSessionInfo CreateAnonymousSessionInfo(string aAppId)
	{
		DSPSessionInfo rDSPSessionInfo = new DSPSessionInfo();
		rDSPSessionInfo.applicationId = aAppId;

		rDSPSessionInfo.os = SystemInfo.operatingSystem;
		// Substring(0, 100) keeps the first 100 characters; a 130-character string becomes 100.
		if (rDSPSessionInfo.os.Length > 100)
		{
			rDSPSessionInfo.os = rDSPSessionInfo.os.Substring(0, 100);
		}
	
		// Model and graphics device names are joined with ", "; anything past 200 characters is
		// cut.
		rDSPSessionInfo.hardware = SystemInfo.deviceModel + ", " + SystemInfo.graphicsDeviceName;
		if (rDSPSessionInfo.hardware.Length > 200)
		{
			rDSPSessionInfo.hardware = rDSPSessionInfo.hardware.Substring(0, 200);
		}

		rDSPSessionInfo.deviceId = SystemInfo.deviceUniqueIdentifier;
		if (rDSPSessionInfo.deviceId.Length > 100)
		{
			rDSPSessionInfo.deviceId = rDSPSessionInfo.deviceId.Substring(0, 100);
		}
		
		// Empty, so both location fields are skipped when serialized.
		rDSPSessionInfo.locationLatitude = string.Empty;
		rDSPSessionInfo.locationLongitude = string.Empty;

		return rDSPSessionInfo;
	}

	static public DSPSessionInfo CreateAnonymousSessionInfoWithLatLong(string aAppId, string aLat, string aLong)
	{
		// Starts from the anonymous record, so the same trimming applies.
		DSPSessionInfo rDSPSessionInfo = CreateAnonymousSessionInfo(aAppId);

		rDSPSessionInfo.locationLatitude = aLat;
		rDSPSessionInfo.locationLongitude = aLong;

		return rDSPSessionInfo;
	}
}
