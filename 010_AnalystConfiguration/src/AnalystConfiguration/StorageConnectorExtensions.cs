using System;
using AnalystConfiguration;

namespace AnalystConfiguration
{
    internal static class StorageConnectorExtensions
    {
        /// <summary>This server holds the storage itself.</summary>
        public static bool IsCentralServer(this IStorageConnector connector) => connector.IsStorageEnabled();
    }
}
