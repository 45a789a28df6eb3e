/*
 * Bundles a user profile and a login identity into one serializable registration payload, built
 * either from fixed test values or from the given username, email and password.
 */
using System;

[Serializable]
public class DSPCreateUserRegistrationData
{
// Parameters
	public DSPUser user;
	public DSPIdentity identity;


// Methods
	public DSPCreateUserRegistrationData() { }

	static public DSPCreateUserRegistrationData CreateTestUserRegistrationData()
	{
		DSPCreateUserRegistrationData rDSPCreateUserRegistrationData = new DSPCreateUserRegistrationData();
		rDSPCreateUserRegistrationData.user = DSPUser.CreateTestUser();
		rDSPCreateUserRegistrationData.identity = DSPIdentity.CreateTestIdentity();
		return rDSPCreateUserRegistrationData;
	}

	static public DSPCreateUserRegistrationData CreateUserRegistrationData(string aUsername, string aEmail, string aPassword)
	{
		DSPCreateUserRegistrationData rDSPCreateUserRegistrationData = new DSPCreateUserRegistrationData();
		// The email becomes the parent email and the language comes from
		// Localizer.CurrentLanguage; CreateUser leaves gender and country empty.
		rDSPCreateUserRegistrationData.user = DSPUser.CreateUser(aEmail, Localizer.CurrentLanguage);
		// Username and password go into the identity, kept apart from the profile.
		rDSPCreateUserRegistrationData.identity = DSPIdentity.CreateIdentity(aUsername, aPassword);
		return rDSPCreateUserRegistrationData;
	}
}
