/// <summary>
/// A cheat of the debug menu, as the cheat module hands it back when it is added.
/// </summary>
public interface ICheat
{
}
