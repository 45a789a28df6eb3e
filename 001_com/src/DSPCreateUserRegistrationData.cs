using System;

[Serializable]
public class DSPCreateUserRegistrationData
{
// Parameters
	public DSPUser user;
	public DSPIdentity identity;


// Methods
	public DSPCreateUserRegistrationData() { }

	/// <summary>
	/// Builds a registration with fixed test user and identity values.
	/// </summary>
	static public DSPCreateUserRegistrationData CreateTestUserRegistrationData()
	{
		DSPCreateUserRegistrationData rDPSCreateUserRegistrationData = new DSPCreateUserRegistrationData();
		rDPSCreateUserRegistrationData.user = DSPUser.CreateTestUser();
		rDPSCreateUserRegistrationData.identity = DSPIdentity.CreateTestIdentity();
		return rDPSCreateUserRegistrationData;
	}

	static public DSPCreateUserRegistrationData CreateUserRegistrationData(string aUsername, string aEmail, string aPassword)
	{
		DSPCreateUserRegistrationData rDPSCreateUserRegistrationData = new DSPCreateUserRegistrationData();
		// The language code comes from the current localizer language. The username and password
		// go to the identity, and the email goes to the user.
		rDPSCreateUserRegistrationData.user = DSPUser.CreateUser(aEmail, Localizer.CurrentLanguage);
		rDPSCreateUserRegistrationData.identity = DSPIdentity.CreateIdentity(aUsername, aPassword);
		return rDPSCreateUserRegistrationData;
	}
}
