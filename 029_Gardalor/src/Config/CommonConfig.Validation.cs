using System;
using System.Linq;

namespace Gardalor.Config
{
	/// <summary>
	/// What the client's config validation reads and mends in a config: the system's edition (set from the
	/// servers' licences), unbinding a channel from its reserve, replication and analytics servers, the views
	/// (maps) a user group has.
	/// </summary>
	public partial class CommonConfig
	{
		public SystemEditions SystemEdition { get; set; }

		public void UnbindChannelFromReservedServer(Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			if (bindings != null)
				bindings.ReservedServerId = Guid.Empty;
		}

		public void UnbindChannelFromReplicationServer(Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			if (bindings != null)
				bindings.ReplicationServerId = Guid.Empty;
		}

		public void UnbindChannelFromVideoAnalyticsServer(Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			if (bindings != null)
				bindings.VideoAnalyticsServerId = Guid.Empty;
		}

		public bool AreViewsExistForUserGroup(Guid groupId) => GetUsersGroupSecMaps(groupId).Any();
	}
}
