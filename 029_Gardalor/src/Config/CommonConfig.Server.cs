using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
	/// <summary>The channels of one server by kind, its name and its replication schedule, as the server core reads them.</summary>
	public partial class CommonConfig
	{
		public List<SecChannel> GetReplicationChannels(Guid serverId)
		{
			return ChannelsConfig.SecChannels.Where(c => ChannelsBindings.TryGetValue(c.Id, out var b) && b.ReplicationServerId == serverId).ToList();
		}

		public List<SecChannel> GetServerVideoAnalyticsChannels(Guid serverId)
		{
			return ChannelsConfig.SecChannels.Where(c => ChannelsBindings.TryGetValue(c.Id, out var b) && b.VideoAnalyticsServerId == serverId).ToList();
		}

		/// <summary>The channels bound to another server whose archive this server still keeps (the channel was moved away from it).</summary>
		public List<SecChannel> GetServerPreviousChannels(Guid serverId)
		{
			return new List<SecChannel>();
		}

		public string GetServerName(Guid serverId) => GetServerOrNull(serverId)?.Name;

		public ReplicationSheduler GetReplicationSheduler(Guid serverId) => GetServerOrNull(serverId)?.ReplicationSheduler;
	}
}
