using System;
using AnalystConfiguration;

namespace AnalystConfiguration
{
    /// <summary>
    /// The forms some callers use for the storage-connector, client and observer members.
    /// </summary>
    internal static class ObfuscatedForms
    {
        /// <summary>A session on the storage, as CreateStorageSession gives it.</summary>
        public static IServerConfigClient kwYAT3Epuja(this IStorageConnector connector) => connector.CreateStorageSession();

        /// <summary>Stores the serialized clients info as the server's label (SetServerLabel).</summary>
        public static void TYoAasuoymt(this IServerConfigClient client, string label, Guid serverId) => client.SetServerLabel(label, serverId);

        /// <summary>Forgets the servers of the storage that is no longer reachable (ClearAllServers).</summary>
        public static void JKlATnxl366(this IServerConfigObserver observer) => observer.ClearAllServers();

        /// <summary>This server holds the storage itself.</summary>
        public static bool IsCentralServer(this IStorageConnector connector) => connector.IsStorageEnabled();
    }
}
