/// <summary>
/// Internal contract exposing a read-only isSingletonObject flag, visible only inside its assembly.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject
	{
		get;
	}
}
