/// <summary>
/// Outcomes that DSPManagerIxlevia reports to the account screens through OnDSPManagerEvent.
/// </summary>
public enum DSPManagerEventType
{
	LogInSuccess,
	LogInFailure,
	RegistrationSuccess,
	RegistrationFailureGeneral,
	RegistrationFailureUsernameAlreadyUsed,
	PasswordResetSuccess,
	PasswordResetFailure,
	PasswordResetFailureCoppaAtempted,
	ShowLoginButton,
	HideLoginButton,
	TimeOutFromClient,
}
