using System.Collections.Generic;

namespace Ixlevia.DSP {

/// <summary>
/// User part of a registration: the player's own email, or the parent's for a child under the
/// consent age. Unset fields are left out of the payload.
/// </summary>
public class UserDTO
{
	public string parentEmail, email, preferredLanguage;

	public Dictionary<string, object> toDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		if (parentEmail != null) dict["parentEmail"] = parentEmail;
		if (email != null) dict["email"] = email;
		if (preferredLanguage != null) dict["preferredLanguage"] = preferredLanguage;
		return dict;
	}
}

}
