using System;
using System.Runtime.CompilerServices;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;

// What 053's archive server resolver (ArchiveServerResolver) needs, written from its calls: the
// server-for-channel resolver, the client's channel rule on snapshots, the URLs an
// archive server's info carries; and the two services ServiceModule registers that only their names
// tell of (nothing in the parts calls a member of them).
namespace Gardalor.Config.ConfigProviding
{
    /// <summary>The servers a channel is bound to, and a server by id.</summary>
    public interface IServerForChannelResolver
    {
        SecServer FindServerByChannel(Guid channelId);

        SecServer FindReplicationServerByChannel(Guid channelId);

        SecServer FindReservingServerByChannel(Guid channelId);

        SecServer FindServer(Guid serverId);
    }
}

namespace AppServices
{
    /// <summary>What the client allows a channel.</summary>
    public static class ChannelRules
    {
        /// <summary>
        /// Whether the channel's server keeps a snapshot archive of it. No part's channel settings
        /// name snapshots and no server keeps such an archive (014), so no channel has one.
        /// </summary>
        public static bool IsSnapshotSupported(SecChannel channel) => false;
    }

    /// <summary>Registered by the client's ServiceModule; only its name is known (no part calls a member).</summary>
    public interface IArchiveDataCache
    {
    }

    /// <summary>Registered by the client's ServiceModule; only its name is known (no part calls a member).</summary>
    public class ArchiveDataCache : IArchiveDataCache
    {
    }

    /// <summary>Registered by the client's ServiceModule; only its name is known (no part calls a member).</summary>
    public interface IServerEventsSource
    {
    }

    /// <summary>Registered by the client's ServiceModule; only its name is known (no part calls a member).</summary>
    public class ServerEventsSource : IServerEventsSource
    {
    }
}

namespace App.Archiving
{
    /// <summary>
    /// The URLs of an archive server's info as the client keeps it beside the info (set by whoever
    /// stores the info; null until set).
    /// </summary>
    public static class ArchiveServerInfoClientExtensions
    {
        private static readonly ConditionalWeakTable<ArchiveServerInfo, StrongBox<ServerUrls>> Urls =
            new ConditionalWeakTable<ArchiveServerInfo, StrongBox<ServerUrls>>();

        extension(ArchiveServerInfo info)
        {
            public ServerUrls ServerUrls
            {
                get => Urls.TryGetValue(info, out var box) ? box.Value : null;
                set => Urls.GetValue(info, _ => new StrongBox<ServerUrls>()).Value = value;
            }

            public string ServerUrl => info.ServerUrls?.LocalUrl;
        }
    }
}
