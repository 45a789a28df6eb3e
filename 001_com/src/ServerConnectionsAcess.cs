/// <summary>
/// Exposes the shared server connections asset, loaded once from Configs.
/// </summary>
public class ServerConnectionsAcess : SODataAcess<ServerConnections>
{
    public static ServerConnections Instance
    {
        get
        {
            return GetInstance("Configs", "ServerConnections");
        }
    }
}
