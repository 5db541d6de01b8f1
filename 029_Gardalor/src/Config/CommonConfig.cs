using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Gis;
using Gardalor.MessengerBotIntegrationDTO;

namespace Gardalor.Config
{
	/// <summary>
	/// The configuration of a system of servers: servers, channels and their bindings, users and
	/// groups with their rights, views, plans. Revision ids tell one saved state from another.
	/// </summary>
	[Serializable]
	public partial class CommonConfig
	{
		public CommonConfig()
		{
			Id = Guid.NewGuid();
			RevId = Guid.NewGuid();
			TimeStamp = DateTime.UtcNow;
		}

		/// <summary>
		/// A new system whose super user "root" has the given password hash.
		/// </summary>
		public CommonConfig(string rootPassHash) : this()
		{
			SuperUser = "root";
			SuperPass = rootPassHash ?? string.Empty;
		}

		public List<SecServer> Servers { get; set; } = new List<SecServer>();

		public MonitoringInfo MonitoringInfo { get; set; } = new MonitoringInfo();

		public Guid Id { get; set; }
		public string Name { get; set; }
		public Guid RevId { get; set; }
		public Guid PrevRevId { get; set; }
		public int RevNum { get; set; }
		public DateTime TimeStamp { get; set; }
		public string SuperUser { get; set; }
		public string SuperPass { get; set; }
		public ChannelsConfig ChannelsConfig { get; set; } = new ChannelsConfig();
		[XmlIgnore]
		public Dictionary<Guid, ChannelBindings> ChannelsBindings { get; set; } = new Dictionary<Guid, ChannelBindings>();
		public List<User> Users { get; set; } = new List<User>();
		public List<UserGroup> UserGroups { get; set; } = new List<UserGroup>();
		public List<SecMap> SecMaps { get; set; } = new List<SecMap>();
		public List<SecMapsSwitcher> SecMapsSwitchers { get; set; } = new List<SecMapsSwitcher>();
		public List<Plan> Plans { get; set; } = new List<Plan>();
		public GisConfig GisConfig { get; set; } = new GisConfig();
		public List<ArchiveMarkCategory> ArchiveMarkCategories { get; set; } = new List<ArchiveMarkCategory>();
		[XmlIgnore]
		public Dictionary<Guid, byte[]> PluginSettings { get; set; } = new Dictionary<Guid, byte[]>();
		public ArchiveServiceSettings ArchiveServiceSettings { get; set; } = new ArchiveServiceSettings();
		public BotServiceSettings BotServiceSettings { get; set; } = new BotServiceSettings();
		public bool NeedUseIncreasedUpdateIntervals { get; set; }
		public bool OnlySecureConnectionsAllowedForInternalClients { get; set; }

		public int ServersCount => Servers.Count;
		public int SecMapsCount => SecMaps.Count;

		// ---- servers

		public bool HasServer(Guid id) => Servers.Any(s => s.Id == id);

		public SecServer GetServerOrNull(Guid id) => Servers.FirstOrDefault(s => s.Id == id);

		/// <summary>Throws when the system has no server with the id.</summary>
		public SecServer GetServer(Guid id)
		{
			var server = GetServerOrNull(id);
			if (server == null)
				throw new GardalorException("Server not found: " + id);
			return server;
		}

		public void AddServer(SecServer server)
		{
			if (!HasServer(server.Id))
				Servers.Add(server);
		}

		/// <summary>
		/// Adds the server; every junior-admin group but the given one loses the right to configure it.
		/// </summary>
		public void AddServerAndForbidForOtherJuniorAdmins(Guid groupId, SecServer server)
		{
			AddServer(server);
			foreach (var group in UserGroups.Where(g => g.IsJuniorAdmin && g.Id != groupId))
				if (!group.ForbiddenServersToConfigure.Contains(server.Id))
					group.ForbiddenServersToConfigure.Add(server.Id);
		}

		public void RemoveServer(Guid id)
		{
			var server = GetServerOrNull(id);
			if (server != null)
				RemoveServer(server);
		}

		/// <summary>Removes the server and the channels bound to it.</summary>
		public void RemoveServer(SecServer server)
		{
			foreach (var s in Servers.Where(s => s.Id == server.Id).ToList())
				Servers.Remove(s);
			var channels = ChannelsBindings.Where(b => b.Value.ServerId == server.Id).Select(b => b.Key).ToList();
			foreach (var channelId in channels)
			{
				ChannelsBindings.Remove(channelId);
				ChannelsConfig.RemoveSecChannel(channelId);
			}
			foreach (var group in UserGroups)
				group.ForbiddenServersToConfigure.Remove(server.Id);
		}

		/// <summary>Gives a server a new id, in the server list and in the channel bindings.</summary>
		public void ReplaceServerId(Guid oldServerId, Guid newServerId)
		{
			foreach (var server in Servers.Where(s => s.Id == oldServerId))
				server.Id = newServerId;
			foreach (var bindings in ChannelsBindings.Values)
			{
				if (bindings.ServerId == oldServerId) bindings.ServerId = newServerId;
				if (bindings.ReservedServerId == oldServerId) bindings.ReservedServerId = newServerId;
				if (bindings.ReplicationServerId == oldServerId) bindings.ReplicationServerId = newServerId;
				if (bindings.VideoAnalyticsServerId == oldServerId) bindings.VideoAnalyticsServerId = newServerId;
			}
		}

		public string GetServerUrl(Guid serverId) => GetServer(serverId).GetServerUrl();

		public List<SecChannel> GetServerChannels(Guid serverId)
		{
			return ChannelsConfig.SecChannels.Where(c => ChannelsBindings.TryGetValue(c.Id, out var b) && b.ServerId == serverId).ToList();
		}

		public List<SecChannel> GetServerReservedChannels(Guid serverId)
		{
			return ChannelsConfig.SecChannels.Where(c => ChannelsBindings.TryGetValue(c.Id, out var b) && b.ReservedServerId == serverId).ToList();
		}

		public SecServer GetServerByChannel(Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			return bindings == null ? null : GetServerOrNull(bindings.ServerId);
		}

		public SecServer GetReplicationServerByChannel(Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			return bindings == null ? null : GetServerOrNull(bindings.ReplicationServerId);
		}

		// ---- channel bindings

		public ChannelBindings TryGetBindings(Guid channelId)
		{
			ChannelBindings bindings;
			return ChannelsBindings.TryGetValue(channelId, out bindings) ? bindings : null;
		}

		private ChannelBindings Bindings(Guid channelId)
		{
			ChannelBindings bindings;
			if (!ChannelsBindings.TryGetValue(channelId, out bindings))
				ChannelsBindings[channelId] = bindings = new ChannelBindings();
			return bindings;
		}

		public void BindChannelToServer(Guid channelId, Guid serverId) => Bindings(channelId).ServerId = serverId;
		public void BindChannelToReservedServer(Guid channelId, Guid serverId) => Bindings(channelId).ReservedServerId = serverId;
		public void BindChannelToReplicationServer(Guid channelId, Guid serverId) => Bindings(channelId).ReplicationServerId = serverId;
		public void BindChannelToVideoAnalyticsServer(Guid channelId, Guid serverId) => Bindings(channelId).VideoAnalyticsServerId = serverId;

		public void SavePreviousServerForChannel(Guid channelId, Guid serverId) => Bindings(channelId).PreviousServerId = serverId;

		/// <summary>
		/// Drops bindings of channels that no longer exist and binds channels that have none to the first server.
		/// </summary>
		public void CheckChannelBindingsInConfig()
		{
			var ids = new HashSet<Guid>(ChannelsConfig.SecChannels.Select(c => c.Id));
			foreach (var stale in ChannelsBindings.Keys.Where(k => !ids.Contains(k)).ToList())
				ChannelsBindings.Remove(stale);
			if (Servers.Count == 0)
				return;
			foreach (var id in ids.Where(i => !ChannelsBindings.ContainsKey(i)))
				BindChannelToServer(id, Servers[0].Id);
		}

		/// <summary>
		/// Removes what refers to nothing: bindings of missing channels or servers, users of missing groups.
		/// </summary>
		public void CheckConfigIntegrityAndFixIfCan()
		{
			CheckChannelBindingsInConfig();
			foreach (var pair in ChannelsBindings.Where(p => !HasServer(p.Value.ServerId) && Servers.Count > 0).ToList())
				pair.Value.ServerId = Servers[0].Id;
			Users.RemoveAll(u => u.Group != null && UserGroups.All(g => g.Id != u.Group.Id));
		}

		public void SetChannelsConfig(ChannelsConfig channelsConfig)
		{
			ChannelsConfig = channelsConfig;
			CheckChannelBindingsInConfig();
		}

		/// <summary>Raised when the channel list was changed through NotifyChannelsConfigChanged.</summary>
		[field: NonSerialized]
		public event EventHandler ChannelsConfigChanged;

		public void NotifyChannelsConfigChanged(object sender = null)
		{
			ChannelsConfigChanged?.Invoke(sender ?? this, EventArgs.Empty);
		}

		// ---- rights

		public void AllowRTchannel(Guid channelId, UserGroup group) => Bindings(channelId).AllowRealTimeForGroup(group);
		public void AllowArchiveChannel(Guid channelId, UserGroup group) => Bindings(channelId).AllowArchiveForGroup(group);
		public void AllowChannelToConfigure(Guid channelId, UserGroup group) => Bindings(channelId).AllowConfigureForGroup(group);
		public void ForbidRTchannel(Guid channelId, UserGroup group) => Bindings(channelId).ForbidRealTimeForGroup(group);
		public void ForbidArchiveChannel(Guid channelId, UserGroup group) => Bindings(channelId).ForbidArchiveForGroup(group);
		public void ForbidChannelToConfigure(Guid channelId, UserGroup group) => Bindings(channelId).ForbidConfigureForGroup(group);

		public bool IsGrantedRtForUser(User user, Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			return user != null && user.Group != null && bindings != null && !bindings.IsRealTimeForbidden(user.Group);
		}

		public bool IsGrantedArchiveForGroup(UserGroup group, Guid channelId)
		{
			var bindings = TryGetBindings(channelId);
			return group != null && bindings != null && !bindings.IsArchiveForbidden(group);
		}

		public bool IsGrantedArchiveForUser(User user, Guid channelId) => user != null && IsGrantedArchiveForGroup(user.Group, channelId);

		public List<SecChannel> GetAllowedToConfigureChannelsForUser(User user)
		{
			if (user == null || user.Group == null)
				return new List<SecChannel>();
			return ChannelsConfig.SecChannels.Where(c => ChannelsBindings.TryGetValue(c.Id, out var b) && !b.IsConfigureForbidden(user.Group)).ToList();
		}

		public List<Guid> GetAllowedToConfigureServersForUserGroup(Guid groupId)
		{
			var group = GetGroupById(groupId);
			if (group == null)
				return new List<Guid>();
			return Servers.Select(s => s.Id).Where(id => !group.ForbiddenServersToConfigure.Contains(id)).ToList();
		}

		/// <summary>
		/// Groups of the other config whose rights differ from this config's group of the same id.
		/// </summary>
		public IEnumerable<UserGroup> GetGroupsWithChangedRights(CommonConfig other)
		{
			foreach (var group in other.UserGroups)
			{
				var mine = GetGroupById(group.Id);
				if (mine != null && !mine.HasSameRights(group))
					yield return group;
			}
		}

		// ---- users and groups

		public bool CheckSuperUser(AuthInfo authInfo)
		{
			return authInfo != null && SuperUser == authInfo.UserName && string.Equals(SuperPass ?? string.Empty, authInfo.Password ?? string.Empty, StringComparison.Ordinal);
		}

		/// <summary>The user the credentials name, if the password matches and the user is not blocked.</summary>
		public User GetAuthorizedUser(AuthInfo authInfo)
		{
			if (authInfo == null)
				return null;
			var user = GetUserByName(authInfo.UserName);
			if (user == null || user.IsBlocked)
				return null;
			return user.PassHash == authInfo.Password || user.PassHash == AccessRules.PasswordHasher.HashString(authInfo.Password) ? user : null;
		}

		/// <summary>The user of that name, unless blocked (the caller has checked the credentials).</summary>
		public User GetAuthorizedUser(string userName)
		{
			var user = GetUserByName(userName);
			return user == null || user.IsBlocked ? null : user;
		}

		public User GetUserById(Guid id) => Users.FirstOrDefault(u => u.Id == id);
		public User GetUserByName(string name) => Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
		public bool UserExists(Guid id) => GetUserById(id) != null;
		public UserGroup GetGroupById(Guid id) => UserGroups.FirstOrDefault(g => g.Id == id);
		public UserGroup GetGroupByName(string name) => UserGroups.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
		public bool UserGroupExists(Guid id) => GetGroupById(id) != null;

		public void AddUser(User user)
		{
			Users.RemoveAll(u => u.Id == user.Id);
			Users.Add(user);
		}

		public void AddUserGroup(UserGroup group)
		{
			UserGroups.RemoveAll(g => g.Id == group.Id);
			UserGroups.Add(group);
		}

		public void RemoveUser(User user) => Users.RemoveAll(u => u.Id == user.Id);

		public void RemoveUsers(IEnumerable<User> users)
		{
			var ids = new HashSet<Guid>(users.Select(u => u.Id));
			Users.RemoveAll(u => ids.Contains(u.Id));
		}

		/// <summary>Removes the group, its users and its entries in the channel rights.</summary>
		public void RemoveUserGroup(UserGroup group)
		{
			UserGroups.RemoveAll(g => g.Id == group.Id);
			Users.RemoveAll(u => u.Group != null && u.Group.Id == group.Id);
			foreach (var bindings in ChannelsBindings.Values)
				bindings.RemoveGroup(group.Id);
		}

		public void RemoveUserGroups(IEnumerable<UserGroup> groups)
		{
			foreach (var group in groups.ToList())
				RemoveUserGroup(group);
		}

		/// <summary>Keeps only the fields a client needs to show the users (no password hashes).</summary>
		public void FillShortUserInfo(IEnumerable<User> users)
		{
			foreach (var user in users)
				user.PassHash = null;
		}

		// ---- views and plans

		public void AddMap(SecMap map)
		{
			SecMaps.RemoveAll(m => m.Id == map.Id);
			SecMaps.Add(map);
		}

		public void RemoveMap(SecMap map)
		{
			SecMaps.RemoveAll(m => m.Id == map.Id);
			foreach (var switcher in SecMapsSwitchers)
				switcher.Maps.RemoveAll(m => m.Id == map.Id);
		}

		public void AddMapSwitcher(SecMapsSwitcher switcher)
		{
			SecMapsSwitchers.RemoveAll(s => s.Id == switcher.Id);
			SecMapsSwitchers.Add(switcher);
		}

		public void RemoveMapSwitcher(SecMapsSwitcher switcher) => SecMapsSwitchers.RemoveAll(s => s.Id == switcher.Id);
		public void ClearMapSwitchers() => SecMapsSwitchers.Clear();

		/// <summary>The views of the group (those not forbidden to it).</summary>
		public List<SecMap> GetUsersGroupSecMaps(Guid groupId)
		{
			var group = GetGroupById(groupId);
			return group == null ? new List<SecMap>() : SecMaps.Where(m => !group.ForbiddenMaps.Contains(m.Id)).ToList();
		}

		public Plan GetPlanById(Guid id) => Plans.FirstOrDefault(p => p.Id == id);

		public void RemovePlans(IEnumerable<Plan> plans)
		{
			var ids = new HashSet<Guid>(plans.Select(p => p.Id));
			Plans.RemoveAll(p => ids.Contains(p.Id));
		}
	}
}
