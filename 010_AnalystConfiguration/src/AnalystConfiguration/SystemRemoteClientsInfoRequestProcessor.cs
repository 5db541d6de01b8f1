/*
 * Returns information about the system's remote clients, read from the config data provider rather
 * than from the inherited config store. Registration requires a license, a config and
 * authentication but allows a different version. The request must also pass IsAuthorized, and a
 * refusal runs the anti-flood check before throwing.
 */
using AnalystConfiguration;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;

// ReSharper disable All
namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedLicense = true,
        NeedConfig = true,
        NeedAuth = true,
        NeedSameVersion = false)]
    class SystemRemoteClientsInfoRequestProcessor
        : StreamedRedirectProcessor<
            SystemRemoteClientsInfoRequest,
            SystemRemoteClientsInfo>
    {
        readonly IVideowallServerContext serverContext;
        readonly AuthorizationChecker authorizationChecker;
        public SystemRemoteClientsInfoRequestProcessor(IVideowallServerContext context, IAppServiceHost host)
            : base(host.StorageConnector(), context.ConfigDataProvider())
        {
            // The context is kept because the result is read live through serverContext at request
            // time.
            serverContext = context;
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override SystemRemoteClientsInfo CreateLocalResult(
            SystemRemoteClientsInfoRequest request)
        {
            if (!authorizationChecker.IsAuthorized(request.AuthInfo, ToString() + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            return serverContext.ConfigDataProvider().GetRemoteClientsInfo();
        }
    }
}
