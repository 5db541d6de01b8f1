/*
 * Answers questions about the configured servers and users for the mobile push layer. Most public
 * methods read a fresh common configuration through GetConfig. GetConfig opens a storage session
 * and, on ConfigStorageException, falls back to the videowall config store. Every public method
 * catches all exceptions, logs them to the "MobilePush" logger and returns a fallback instead: an
 * empty list or string, -1, Guid.Empty, false or null. Callers must test for these values rather
 * than catch. The current server id and the gateway switch come from ChannelEventPublisher, not
 * from the config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
    internal class ServerConfigProvider : EventUtilities.IApplicationServerCapture, AccessRules.IAccessRule
    {
        /// <summary>
        /// Supplies both the primary storage connector and the backup config store used by
        /// GetConfig.
        /// </summary>
        private readonly IAppServiceHost _configProvider;

        public IEnumerable<Guid> GetServerIds()
        {
            try
            {
                var config = GetConfig();
                // Select is deferred: the ids are read when the caller enumerates, after this try
                // block has been left.
                return config.Servers.Select(t => t.Id);
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get server ids exception");
                return new List<Guid>();
            }
        }

        public string GetServerIp(Guid serverId)
        {
            try
            {
                var config = GetConfig();
                // First throws when no server has the id. The catch turns that into an empty
                // string, just as GetServerPort turns it into -1.
                return config.Servers.First(t => t.Id == serverId).Ip;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get server ip exception");
                return string.Empty;
            }
        }

        public int GetServerPort(Guid serverId)
        {
            try
            {
                var config = GetConfig();
                return config.Servers.First(t => t.Id == serverId).Port;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get server port exception");
                return -1;
            }
        }

        public Guid GetCurrentServerId()
        {
            try
            {
                return AppEnvironment.ChannelEventPublisher.GetCurrentAppGuid();
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get current id exception");
                return Guid.Empty;
            }
        }

        public bool CanReceiveMobilePush(string userName)
        {
            try
            {
                var config = GetConfig();

                // A null name throws here, and the catch answers it with false.
                userName = ParesDomain(userName);

                var user = config.GetUserByName(userName);
                // A missing user gives false. The permission is read from the user's group, not
                // from the user itself.
                return user != null && user.Group.CanReceiveMobilePush;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get permission exception");
                return false;
            }
        }

        public bool IsServerPushEnabled()
        {
            try
            {
                // A server-wide gateway switch, separate from the per-user permission checked in
                // CanReceiveMobilePush.
                return AppEnvironment.ChannelEventPublisher.GetMobilePushConfig().GatewaySettings.IsMobilePushEnabled;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get server permission exception");
                return false;
            }
        }

        public string GetSuperUserName()
        {
            try
            {
                var config = GetConfig();
                return config.SuperUser;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get name exception");
                return string.Empty;
            }
        }

        public string GetSuperUserPasswordHash()
        {
            try
            {
                var config = GetConfig();
                return config.SuperPass;
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get hash exception");
                return string.Empty;
            }
        }

        public ServerUrls GetServerUrls(Guid serverId)
        {
            try
            {
                // The protocol is read first and decides which URL set the server config builds.
                var protocol = AppEnvironment.NetworkProtocolProvider.GetProtocol();
                var servers = GetConfig().Servers;
                var serverConfig = servers.First(t => t.Id == serverId);
                return serverConfig.GetServerUrls(protocol);
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.GetLogger("MobilePush").Error(ex, "get url exception");
                // Unlike the string getters, failure here yields null.
                return null;
            }
        }

        public ServerConfigProvider(IAppServiceHost configProvider)
        {
            _configProvider = configProvider;
        }

        private CommonConfig GetConfig()
        {
            try
            {
                // A new storage session is opened on every call, so each public method reads the
                // current config rather than a cached one.
                var ecc = _configProvider.StorageConnector();
                var kas = ecc.CreateStorageSession();
                return kas.GetCommonConfig();
            }
            catch (ConfigStorageException configStorageException)
            {
                // Only ConfigStorageException switches to the backup store. Any other exception,
                // or one thrown by the backup, reaches the calling method's catch.
                StorageLoggers.Warning(configStorageException, $"Failed to get a configuration with ECC.Take from backup.");
                var configStorage = _configProvider.VideowallConfigStore();
                return configStorage.GetConfig();
            }
        }

        private string ParesDomain(string login)
        {
            // A login without '@' is returned unchanged.
            if (!login.Contains('@')) return login;

            var splitLogin = login.Split('@');

            // Splitting a login that contains '@' yields at least two parts, so the part before
            // the first '@' is returned. For example, "operator@site" gives "operator" and "@site"
            // gives an empty string.
            return splitLogin.Length >= 2 ? splitLogin[0] : string.Empty;
        }
    }
}
