using System.Collections.Generic;

namespace Ixlevia.DSP {

/// <summary>
/// Registration payload: the user and the identity it logs in with.
/// </summary>
public class UserRegistrationDTO
{
	public UserDTO user;
	public IdentityDTO identity;

	public Dictionary<string, object> toDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["user"] = user.toDict();
		dict["identity"] = identity.toDict();
		return dict;
	}
}

}
