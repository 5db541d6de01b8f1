/*
 * Keeps, per server id, the time its last connection opened, behind one lock, so threads can
 * update it and take timestamped snapshots.
 */
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
	internal class ServerConnectionTracker
	{
		public TimedServersConnectionsInfo GetConnectionsInfo()
		{
			lock (this.syncRoot)
			{
				return new TimedServersConnectionsInfo(this.lastConnections, DateTime.UtcNow);
			}
		}

		public void SetLastConnection(Guid serverId, DateTime openTime)
		{
			lock (this.syncRoot)
			{
				// Indexer assignment overwrites the earlier time for a server already present
				// instead of throwing on a duplicate key.
				this.lastConnections[serverId] = openTime;
			}
		}

		public void RemoveConnection(Guid serverId)
		{
			lock (this.syncRoot)
			{
				// Removing an id that is not present changes nothing.
				this.lastConnections.Remove(serverId);
			}
		}

		public void ClearConnections()
		{
			lock (this.syncRoot)
			{
				this.lastConnections.Clear();
			}
		}

		private readonly object syncRoot = new object();

		private readonly Dictionary<Guid, DateTime> lastConnections = new Dictionary<Guid, DateTime>();
	}
}
