using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The servers of the common config as the push dispatcher reads them: their ids and addresses (the
    /// servers a message goes on to), this server's id, whether a user name is one of the config's users,
    /// whether this server is active, and the name and key this server signs in with at another server
    /// (the config's super user, whom every server of the config knows).
    /// </summary>
    public class ServerDirectory : IServerDirectory
    {
        private readonly ICommonConfigReader _config;

        public ServerDirectory(ICommonConfigReader config)
        {
            _config = config;
        }

        private CommonConfig Config => _config.GetCommonConfig();

        public IEnumerable<Guid> GetChannelIds() => Config.Servers.Select(s => s.Id).ToList();

        public string GetChannelName(Guid guid) => Config.GetServerOrNull(guid)?.Name;

        public int GetChannelIndex(Guid guid) => Config.Servers.FindIndex(s => s.Id == guid);

        public Guid GetServerId() => ServerCoreAccessor.GetServerId();

        public bool HasServerName(string parResourceID) =>
            Config.Users.Any(u => u.Name == parResourceID || (u as Gardalor.ActiveDirectory.ActiveDirectoryUser)?.FullUserName == parResourceID);

        public bool IsOnline() => ServerCoreAccessor.GetServerState() == Gardalor.ServerStates.Active;

        public string GetHostName() => Config.SuperUser;

        public string GetDisplayName() => Config.SuperPass;

        public ServerUrls GetServerUrls(Guid camGuid) => Config.GetServerOrNull(camGuid)?.GetServerUrls(Gardalor.Network.NetworkProtocol.Tcp);
    }
}
