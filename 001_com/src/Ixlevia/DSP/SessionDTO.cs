using System.Collections.Generic;

namespace Ixlevia.DSP {

/// <summary>
/// Session start payload: the application and the device it runs on.
/// </summary>
public class SessionDTO
{
	public string applicationId, deviceId, os;

	public Dictionary<string, object> toDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["applicationId"] = applicationId;
		dict["deviceId"] = deviceId;
		dict["os"] = os;
		return dict;
	}
}

}
