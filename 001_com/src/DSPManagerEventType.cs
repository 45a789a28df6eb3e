/// <summary>
/// Outcomes that DSPManagerIxlevia reports to the account screens through OnDPSManagerEvent.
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
