using System;
using Gardalor.ConfigProviding;

namespace ServerCore
{
    /// <summary>This server's id and ports, as its single-server config reader keeps them.</summary>
    public interface IServerIdentity
    {
        Guid TryGetServerId();
        PortPair GetPortSettings();
    }

    /// <summary>
    /// The server id and ports through the single-server config reader the callers hold: the reader
    /// that keeps them (IServerIdentity) answers; another reader knows neither (empty id, default ports).
    /// </summary>
    public static class SingleServerConfigReaderExtensions
    {
        public static PortPair GetPortSettings(this ISingleServerConfigReader reader) =>
            reader is IServerIdentity identity ? identity.GetPortSettings() : new PortPair(8080, NetworkAddressHelper.DefaultSslPort);
    }
}
