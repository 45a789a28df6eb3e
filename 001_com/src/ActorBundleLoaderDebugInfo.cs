/// <summary>
/// One row of the actor debug scene: an actor and the character it belongs to.
/// </summary>
public class ActorBundleLoaderDebugInfo
{
	public string m_ActorName;
	public string m_CharacterName;
}
