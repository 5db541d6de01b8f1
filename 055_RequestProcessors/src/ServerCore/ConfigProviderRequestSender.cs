using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>
    /// Sends config requests to a server's config storage on the request port of its URL: SaveConfig gives it
    /// the whole config as the storage's SaveConfigRequest (010's request type: 010 builds on this part, so it
    /// is made by name, as ConfigProvider makes CommonConfigRequest). The storage's refusal is thrown.
    /// </summary>
    public class ConfigProviderRequestSender
    {
        private const string SaveConfigRequestType = "Gardalor.ConfigProviding.Requests.ConfigWriter.SaveConfigRequest, 010_AnalystConfiguration";

        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public ConfigProviderRequestSender(ServerUrls serverUrls, AuthInfo authInfo)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
        }

        public void SaveConfig(CommonConfig config)
        {
            dynamic request = ConfigProvider.CreateRequest(SaveConfigRequestType, _serverUrls, _authInfo);
            request.CommonConfig = config;
            ServerCommandExecutor.ExecuteServerCommand((Gardalor.ClientServer.ServerRequest)request);
        }
    }
}
