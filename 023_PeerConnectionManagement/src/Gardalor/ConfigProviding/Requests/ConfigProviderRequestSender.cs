// The config provider's request client (written nowhere else): the config requests the
// cloud sync sends to the main server. The server process answers them from its own config when the
// main server is this server; a config provider service for other servers exists in no part.
using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;

namespace Gardalor.ConfigProviding.Requests
{
	internal class ConfigProviderRequestSender
	{
		private readonly ServerUrls _serverUrls;
		private readonly AuthInfo _authInfo;
		private readonly ISingleServerConfigReader _localServer;

		public ConfigProviderRequestSender(ServerUrls serverUrls, AuthInfo authInfo, ISingleServerConfigReader localServer)
		{
			_serverUrls = serverUrls;
			_authInfo = authInfo;
			_localServer = localServer;
		}

		public Guid GetStorageId()
		{
			ReadLocalConfig();
			return _localServer.TryGetServerId();
		}

		public CommonConfig GetFullConfig() => ReadLocalConfig();

		private CommonConfig ReadLocalConfig()
		{
			var config = _localServer.TryGetSingleServerConfig()?.Config;
			if (config == null)
				throw new InvalidOperationException("The server has no config yet");
			var own = config.GetServer(_localServer.TryGetServerId());
			if (own == null || (_serverUrls.LocalUrl != own.GetServerUrls(NetworkProtocol.Https).LocalUrl && _serverUrls.LocalUrl != own.GetServerUrls(NetworkProtocol.Tcp).LocalUrl))
				throw new NotSupportedException("Config requests to another server are not served: " + _serverUrls);
			if (!config.CheckSuperUser(_authInfo))
				throw new UnauthorizedAccessException("Wrong credentials for the config of " + _serverUrls);
			return config;
		}
	}
}
