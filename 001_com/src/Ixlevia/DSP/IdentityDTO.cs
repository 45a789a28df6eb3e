using System.Collections.Generic;

namespace Ixlevia.DSP {

/// <summary>
/// Identity part of a registration: the login name, password and identity provider.
/// </summary>
public class IdentityDTO
{
	public string username, password, idProvider;

	public Dictionary<string, object> toDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["username"] = username;
		dict["password"] = password;
		dict["idProvider"] = idProvider;
		return dict;
	}
}

}
