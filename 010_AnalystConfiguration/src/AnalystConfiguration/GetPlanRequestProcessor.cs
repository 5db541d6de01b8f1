/*
 * Streams the stored server snapshot for the requested plan id. Registration sets NeedAuth to
 * false, so credentials are checked here before the inherited configStore is read.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using AnalystConfiguration;
// ReSharper disable All

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedAuth = false,
        CanExecuteWhenIncorrectState = false,
        NeedConfig = false,
        NeedLicense = true,
        NeedSameVersion = true)]
    class GetPlanRequestProcessor : StreamedRedirectProcessor<GetPlanRequest, byte[]>
    {
        readonly AuthorizationChecker authorizationChecker;
        public GetPlanRequestProcessor(IVideowallServerContext serverContext, IAppServiceHost host)
            : base(host.StorageConnector(), serverContext.ConfigDataProvider())
        {
            authorizationChecker = serverContext.VideowallStateTracker();
        }

        protected override byte[] CreateLocalResult(GetPlanRequest request)
        {
            // The second argument labels this processor and the target URL. On refusal, the
            // anti-flood check runs before the auth error is thrown.
            if (!authorizationChecker.IsAuthorized(request.AuthInfo, ToString() + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            return configStore.GetServerSnapshot(request.PlanId);
        }
    }
}
