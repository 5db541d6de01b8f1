/*
 * Returns the timed server connections info from the config store. Unlike the sibling processors,
 * which call IsAuthorized, this one requires the caller to pass CanConfigure. A refusal runs the
 * anti-flood check and then throws ConfigStorageAuthException. Registration needs no license and
 * no authentication, so this check is the gate.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using AnalystConfiguration;

// ReSharper disable All
namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedAuth = false,
        CanExecuteWhenIncorrectState = false,
        NeedConfig = false,
        NeedLicense = false,
        NeedSameVersion = true)]
    class GetTimedServersConnectionsInfoRequestProcessor
        : StreamedRedirectProcessor<GetTimedServersConnectionsInfoRequest, TimedServersConnectionsInfo>
    {
        readonly AuthorizationChecker authorizationChecker;

        public GetTimedServersConnectionsInfoRequestProcessor(IVideowallServerContext serverContext, IAppServiceHost host)
            : base(host.StorageConnector(), serverContext.ConfigDataProvider())
        {
            authorizationChecker = serverContext.VideowallStateTracker();
        }

        protected override TimedServersConnectionsInfo CreateLocalResult(
            GetTimedServersConnectionsInfoRequest request)
        {
            if (!authorizationChecker.CanConfigure(request.AuthInfo, ToString() + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            // configStore is inherited from the base, which is built with the storage connector
            // and the config data provider.
            return configStore.GetServersConnections();
        }
    }
}
