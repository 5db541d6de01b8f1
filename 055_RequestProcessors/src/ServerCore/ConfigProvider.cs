using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;

namespace ServerCore
{
    /// <summary>
    /// The client of a server's config storage: the config as the signed-in user may see it, asked with the
    /// storage's CommonConfigRequest on the request port of its URL (010's request type: 010 builds on this
    /// part, so it is made by name). The storage's refusal (a server without licence: "License error") is thrown.
    /// </summary>
    public class ConfigProvider : ISingleUserConfigProvider
    {
        private const string CommonConfigRequestType = "Gardalor.ConfigProviding.CommonConfigRequest, 010_AnalystConfiguration";

        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public ConfigProvider(ServerUrls serverUrls, AuthInfo authInfo)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
        }

        public CommonConfig GetSingleUserConfig(ClientsConfigPriority priority)
        {
            var answers = ServerCommandExecutor.ExecuteServerCommand(CreateRequest(CommonConfigRequestType, _serverUrls, _authInfo));
            if (answers.Count == 0)
                throw new InvalidOperationException("No config came from " + _serverUrls.LocalUrl);
            return (CommonConfig)answers[0];
        }

        /// <summary>
        /// Where the server at the URL says its config storage is (010's GetStorageLocationRequest, made by name; it needs no
        /// licence). withChecks as in 010's twin.
        /// </summary>
        public ServerLocation GetStorageLocation(bool withChecks)
        {
            return (ServerLocation)ServerCommandExecutor.ExecuteServerCommand(
                CreateRequest("Gardalor.ConfigProviding.GetStorageLocationRequest, 010_AnalystConfiguration", _serverUrls, _authInfo))[0];
        }

        /// <summary>010's request of the type named (made by name), to the server at the URL as the user.</summary>
        internal static Gardalor.ClientServer.ServerRequest CreateRequest(string typeName, ServerUrls serverUrls, AuthInfo authInfo)
        {
            dynamic request = Activator.CreateInstance(Type.GetType(typeName, true));
            request.ServerUrls = serverUrls;
            request.AuthInfo = authInfo;
            request.ServerUrl = serverUrls?.LocalUrl;
            return request;
        }
    }
}
