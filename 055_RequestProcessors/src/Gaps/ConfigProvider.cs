using System;
using System.Net.Sockets;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.Network;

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
            dynamic request = Activator.CreateInstance(Type.GetType(CommonConfigRequestType, true));
            request.ServerUrls = _serverUrls;
            request.AuthInfo = _authInfo;
            request.ServerUrl = _serverUrls?.LocalUrl;
            var url = new Uri(_serverUrls.LocalUrl);
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(url.Host, url.Port).Wait(5000))
                    throw new TimeoutException("Connecting to " + _serverUrls.LocalUrl + " timed out");
                client.ReceiveTimeout = 30000;
                var stream = client.GetStream();
                RequestFraming.WriteObject(stream, (object)request);
                object answer;
                if (!RequestFraming.TryReadObject(stream, out answer))
                    throw new InvalidOperationException("No config came from " + _serverUrls.LocalUrl);
                if (answer is Exception error)
                    throw error;
                return (CommonConfig)answer;
            }
        }
    }
}
