/// <summary>
/// Exposes the shared glow config asset, loaded once from Configs through the base accessor.
/// </summary>
public class PartGlowConfigSOAccess : SODataAcess<PartGlowConfig>
{
    public static PartGlowConfig Instance
    {
        get
        {
            return GetInstance("Configs", "PartGlowConfigSO");
        }
    }
}
