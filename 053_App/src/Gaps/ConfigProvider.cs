extern alias a010;
using Gardalor.ClientServer;
using Gardalor.Config;
using AppServices;
using CommonConfigRequest = a010::Gardalor.ConfigProviding.CommonConfigRequest;
using ServerClientsConfigPriority = a010::Gardalor.ConfigProviding.ClientsConfigPriority;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// The client of a server's config storage: the config as the signed-in user may see it, asked with
    /// the server's common config request (010's) on its request port.
    /// </summary>
    public class ConfigProvider : ISingleUserConfigProvider
    {
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public ConfigProvider(ServerUrls serverUrls, AuthInfo authInfo)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
        }

        /// <summary>The user's config; the server's refusal is thrown, ConfigProviderException when it sends none.</summary>
        public CommonConfig GetSingleUserConfig(ClientsConfigPriority pri)
        {
            var request = new CommonConfigRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo, ServerUrl = _serverUrls?.LocalUrl };
            if (pri == ClientsConfigPriority.FromConfigSrv)
                request.ClientsConfigPriority = ServerClientsConfigPriority.ClientsHigh;
            var config = ArchiveConnection.ReceiveObject(request) as CommonConfig;
            if (config == null)
                throw new ConfigProviderException("No config came from " + _serverUrls);
            return config;
        }
    }
}
