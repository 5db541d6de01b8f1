using System;
using System.Collections.Generic;

namespace EventUtilities
{
    /// <summary>The config storage's provider as the server sees it (ServerConfigManager.Create gives it).</summary>
    public interface IServerConfigProvider
    {
        /// <summary>A channel of a failed server, backed up by this one, is taken over (the reserve monitor's decision).</summary>
        void AddServerIdChanged(Action<Guid> handler);

        /// <summary>A taken-over channel is given back (its server answers again).</summary>
        void AddChannelRemoved(Action<Guid> handler);

        /// <summary>The synchronizer pulled a changed revision of this server's config from the storage.</summary>
        void AddServerConfigChanged(Action<Gardalor.ConfigProviding.SingleServerConfig> handler);

        /// <summary>The server core's state (the synchronizer skips its passes while the server starts or stops).</summary>
        void SetCurrentState(Gardalor.ServerStates state);
    }
}
