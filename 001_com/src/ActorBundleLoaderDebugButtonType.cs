/// <summary>
/// Kind of animator parameter a debug button drives: a trigger or a bool.
/// </summary>
public enum ActorBundleLoaderDebugButtonType
{
	TRIGGER,
	BOOL,
}
