namespace ServerCore
{
    /// <summary>Describes this server: its basic info, and the extended info for a client name.</summary>
    public interface IServerInfoProvider
    {
        ServerInfo GetServerInfo();
        ServerInfoEx CreateServerInfoEx(string clientIp);
    }
}
