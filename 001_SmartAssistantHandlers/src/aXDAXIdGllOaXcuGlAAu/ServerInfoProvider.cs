// Written from the callers (no part has them): the server info the bot and the
// diagnostic request send, the config reader of the module's own server, the system-info request.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using MessengerBotIntegration.SmartAssistant.Types;

namespace MessengerBotCommon
{
    /// <summary>The server's clock.</summary>
    public interface ITimeSource
    {
        DateTime GetTimestamp();
    }

    public class SystemTimeSource : ITimeSource
    {
        public DateTime GetTimestamp() => DateTime.UtcNow;
    }
}

namespace aXDAXIdGllOaXcuGlAAu
{
    /// <summary>The server's running state.</summary>
    public interface IInventoryProvider
    {
        Gardalor.ServerStates GetServerState();
    }

    /// <summary>The state the server's control reports (the default state while no server control is registered).</summary>
    public class InventoryProvider : IInventoryProvider
    {
        public Gardalor.ServerStates GetServerState()
        {
            try
            {
                return AppServices.ConfigLockHelper.GetServerState();
            }
            catch (Exception)
            {
                return default(Gardalor.ServerStates);
            }
        }
    }

    public interface IServerInfoProvider
    {
        ServerCore.ServerInfo GetServerInfo();
    }

    /// <summary>What the server info is read from.</summary>
    public class ServerInfoDependencies
    {
        public ServerInfoDependencies(ISingleServerConfigReader configReader, IInventoryProvider inventoryProvider, MessengerBotCommon.ITimeSource timeSource,
            AppServices.IDeviceRegistry deviceRegistry, IServerReserving serverReserving, MessengerBotCommon.ArchiveSettings archiveSettings,
            ILicenseParametersReader licenseParametersReader)
        {
            ConfigReader = configReader;
            InventoryProvider = inventoryProvider;
            TimeSource = timeSource;
            DeviceRegistry = deviceRegistry;
            ServerReserving = serverReserving;
            ArchiveSettings = archiveSettings;
            LicenseParametersReader = licenseParametersReader;
        }

        public ISingleServerConfigReader ConfigReader { get; }
        public IInventoryProvider InventoryProvider { get; }
        public MessengerBotCommon.ITimeSource TimeSource { get; }
        public AppServices.IDeviceRegistry DeviceRegistry { get; }
        public IServerReserving ServerReserving { get; }
        public MessengerBotCommon.ArchiveSettings ArchiveSettings { get; }
        public ILicenseParametersReader LicenseParametersReader { get; }
    }

    /// <summary>
    /// The server's state and its sub-systems' states (reserve mode, licence) as the bot and the
    /// diagnostic request show them.
    /// </summary>
    public class ServerInfoProvider : IServerInfoProvider
    {
        private readonly ServerInfoDependencies _dependencies;

        public ServerInfoProvider(ServerInfoDependencies dependencies)
        {
            _dependencies = dependencies ?? throw new ArgumentNullException(nameof(dependencies));
        }

        public ServerCore.ServerInfo GetServerInfo()
        {
            var states = new ServerCore.SubSystemStates
            {
                { "ReservedMode", _dependencies.ServerReserving.IsReservedModeActived.ToString() },
                { "License", (_dependencies.LicenseParametersReader?.LicenseParameters != null).ToString() },
                { "ServerTime", _dependencies.TimeSource.GetTimestamp().ToString("o") }
            };
            return new ServerCore.ServerInfo
            {
                ServerState = _dependencies.InventoryProvider.GetServerState(),
                SubSystemStates = states
            };
        }
    }
}

namespace SmartAssistantHandlers
{
    internal enum ClientsConfigPriority
    {
        ClientConfig,
        FromConfigSrv
    }

    /// <summary>
    /// Reads the config and config-storage id of the server at the given address. The server's
    /// config requests are not served over HTTP in this build, so only the module's own server is
    /// read: from its config reader, for the super user's credentials; any other address fails.
    /// </summary>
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

        public CommonConfig GetSingleUserConfig(ClientsConfigPriority priority) => ReadLocalConfig();

        private CommonConfig ReadLocalConfig()
        {
            var config = _localServer.TryGetSingleServerConfig()?.Config;
            if (config == null)
                throw new InvalidOperationException("The server has no config yet");
            var own = config.GetServer(_localServer.TryGetServerId());
            var ownUrls = own?.GetServerUrls(Gardalor.Network.NetworkProtocol.Tcp);
            if (ownUrls == null || !string.Equals(ownUrls.LocalUrl, _serverUrls.LocalUrl, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Config requests to another server are not served: " + _serverUrls);
            if (_authInfo == null || _authInfo.UserName != config.SuperUser || _authInfo.Password != config.SuperPass)
                throw new UnauthorizedAccessException("Wrong credentials for the config of " + _serverUrls);
            return config;
        }
    }

    /// <summary>
    /// "getsysteminfo": the system as the bot knows it (servers, channels, users, groups), for a user
    /// the server signs in.
    /// </summary>
    internal class GetSystemInfoHandler : ParameterlessRequestHandler<PayloadWrapper<MessengerCommonConfig>>
    {
        private readonly IBotSession _session;
        private readonly IAuthorizator _authorizator;

        public GetSystemInfoHandler(ISmartAssistantClient client, SmartAssistantRequest request, IBotSession session, IAuthorizator authorizator)
            : base(client, request)
        {
            _session = session;
            _authorizator = authorizator;
        }

        protected override Task<PayloadWrapper<MessengerCommonConfig>> InitializeAsync()
        {
            if (_authorizator.TryGetAuthenticatedUser(GetAuthInfo()) == null)
            {
                return Task.FromResult(new PayloadWrapper<MessengerCommonConfig>
                {
                    Code = HttpStatusCode.Unauthorized,
                    ErrorMessage = "Wrong user name or password"
                });
            }
            return Task.FromResult(new PayloadWrapper<MessengerCommonConfig>
            {
                Code = HttpStatusCode.OK,
                ErrorMessage = string.Empty,
                Payload = ConfigExtensions.ToMessengerCommonConfig(_session.GetConfig())
            });
        }
    }
}
