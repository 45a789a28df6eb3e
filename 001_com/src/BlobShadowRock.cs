/// <summary>
/// Blob shadow of a rock or ore, kept m_FloorBias above the floor so it does not flicker into it.
/// </summary>
public class BlobShadowRock : BlobShadow
{
	public float m_FloorBias;

	protected override float FloorHeight { get { return m_FloorBias; } }
}
