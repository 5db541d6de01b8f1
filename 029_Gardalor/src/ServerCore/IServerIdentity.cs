using System;

namespace ServerCore
{
    /// <summary>This server's id and ports, as its single-server config reader keeps them.</summary>
    public interface IServerIdentity
    {
        Guid TryGetServerId();
        PortPair GetPortSettings();
    }
}
