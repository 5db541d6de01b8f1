/*
 * Updates a server's HTTP and HTTPS ports after the configure check. A zero SSL port in the
 * request means the current one is kept: the stored SslPort is read back from the common config
 * and paired with the new HTTP port before both go to UpdateServerStatus.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage;
using AppEnvironment;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
    class SaveServerPortRequestProcessor : CommandRedirectProcessor
    <SaveServerPortRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;
        private readonly IConfigDataProvider configDataProvider;

        public   SaveServerPortRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
            configDataProvider = context.ConfigDataProvider();
        }

        protected override void ApplyCommand(SaveServerPortRequest request)
        {
            
            if (!authorizationChecker.CanConfigure
                (request.AuthInfo,this+"  "+request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException
                    (string.Format("{0}: Incorrect authorization on the repository.", this));
            }

            var httpPort = request.ChangedServerPort;
            
            // Example: ChangedServerPort 8080 with ChangedSslServerPort 0 and a stored SslPort of
            // 8443 gives ports 8080 and 8443, while a request SSL port of 9443 gives 8080 and
            // 9443. The HTTP port has no such fallback, so 0 is passed on as is.
            var httpsPort = 
                request.ChangedSslServerPort == 0 
                ? GetSslPort(request.ChangedServerId) 
                : request.ChangedSslServerPort;

            var serverPorts = new IServerPorts(httpPort, httpsPort);

            configObserver.                    
                UpdateServerStatus(request.ChangedServerId, serverPorts);
        }

        /// <summary>
        /// Reads the SSL port currently stored for the server in the common config; it is used only
        /// for the zero fallback.
        /// </summary>
        private int GetSslPort(Guid serverId)
        {
            var commonConfig = configDataProvider.GetCommonConfig();
            var secServer = commonConfig.GetServer(serverId);
            return secServer.SslPort;
        }
    }
}
