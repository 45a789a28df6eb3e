/// <summary>
/// Loading states numbered 0 to 5, with NO_LOADING first and the default.
/// </summary>
public enum LoadingState
{
	NO_LOADING,
	LOADING_IN,
	LOADING,
	LOADING_OUT_FADE_IN,
	LOADING_OUT_WAITING,
	LOADING_OUT_FADE_OUT,
}
