/*
 * Username and password pair for registration, filled either with fixed test values or with the
 * caller's credentials.
 */
using System;

[Serializable]
public class DSPIdentity
{
// Parameters
	public string username;
	public string password;

// Methods
	public DSPIdentity() { }

	static public DSPIdentity CreateTestIdentity()
	{
		DSPIdentity rDSPIdentity = new DSPIdentity();
		rDSPIdentity.username = "testuser";
		rDSPIdentity.password = "TEST_PASSWORD";
		return rDSPIdentity;
	}

	/// <summary>
	/// Stores both values as given, with no checks.
	/// </summary>
	static public DSPIdentity CreateIdentity(string aUsername, string aPassword)
	{
		DSPIdentity rDSPIdentity = new DSPIdentity();
		rDSPIdentity.username = aUsername;
		rDSPIdentity.password = aPassword;
		return rDSPIdentity;
	}
}
