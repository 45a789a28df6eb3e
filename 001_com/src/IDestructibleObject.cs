/// <summary>
/// Contract with one DestructObject method that takes no arguments and returns nothing.
/// </summary>
public interface IDestructibleObject
{
	void DestructObject();
}
