/*
 * Serializable user profile built either with fixed test values or from an email and a language
 * code; its ShouldSerialize methods leave out fields set to the empty string.
 */
using System;

[Serializable]
public class DSPUser
{
// Parameters
	public string parentEmail;
	public string gender;
	public string country;
	public string preferredLanguage;

// Methods
	public DSPUser() { }

	/// <summary>
	/// parentEmail must have a valid format.
	/// </summary>
	static public DSPUser CreateTestUser()
	{
		DSPUser rDSPUser = new DSPUser();
		rDSPUser.parentEmail = "test.user@mail.example";
		rDSPUser.gender = "Male";
		rDSPUser.country = "us";
		rDSPUser.preferredLanguage = "en";
		return rDSPUser;
	}

	static public DSPUser CreateUser(string aEmail, string aLanguageCode)
	{
		DSPUser rDSPUser = new DSPUser();
		rDSPUser.parentEmail = aEmail;
		// Set to empty so their ShouldSerialize checks return false and both fields are left out.
		rDSPUser.gender = string.Empty;
		rDSPUser.country = string.Empty;
		rDSPUser.preferredLanguage = aLanguageCode;
		return rDSPUser;
	}

	public bool ShouldSerializegender()
	{
		// Compares only with string.Empty, so a null value returns true.
		return gender != string.Empty;
	}

	public bool ShouldSerializecountry()
	{
		return country != string.Empty;
	}

	public bool ShouldSerializepreferredLanguage()
	{
		// An empty language code is left out as well.
		return preferredLanguage != string.Empty;
	}
}
