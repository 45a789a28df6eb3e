/// <summary>
/// Exposes a readable and writable IsAttributed flag on implementing types.
/// </summary>
public interface IAttributed
{
	bool IsAttributed
	{
		get; set;
	}
}
