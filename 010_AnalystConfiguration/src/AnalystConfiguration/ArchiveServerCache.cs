/*
 * Stores the latest info for each archive server, keyed by Guid and stamped with the UTC time of
 * the update, and returns a copy of the entries that pass the freshness test. One lock guards the
 * dictionary for both writers and readers.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using AppEnvironment;

namespace AnalystConfiguration
{
	internal class ArchiveServerCache
	{
		public void SetServer(Guid id, ArchiveServerInfo serverInfo)
		{
			lock (_syncRoot)
			{
				_servers[id] = new ArchiveServerEntry(serverInfo, DateTime.UtcNow);
			}
		}

		public Dictionary<Guid, ArchiveServerInfo> GetActiveServers()
		{
			var result = new Dictionary<Guid, ArchiveServerInfo>();
			lock (_syncRoot)
			{
				var now = DateTime.UtcNow;
				foreach (var entry in _servers)
				{
					// An entry is returned only when TimeIntervalAgreed gives false for its stamp
					// against the 45000 threshold; other entries are skipped here but not removed.
					if (!TimeoutChecker.TimeIntervalAgreed(now, entry.Value.Timestamp, 45000, true))
					{
						result.Add(entry.Key, entry.Value.ServerInfo);
					}
				}
			}
			return result;
		}

		private readonly object _syncRoot = new Object();

        private readonly Dictionary<Guid, ArchiveServerEntry> _servers = new Dictionary<Guid, ArchiveServerEntry>();

		private class ArchiveServerEntry
		{
			public ArchiveServerEntry(ArchiveServerInfo serverInfo, DateTime timestamp)
			{
				ServerInfo = serverInfo;
				Timestamp = timestamp;
			}

			public ArchiveServerInfo ServerInfo { get; }

			public DateTime Timestamp { get; }
		}
    }
}
