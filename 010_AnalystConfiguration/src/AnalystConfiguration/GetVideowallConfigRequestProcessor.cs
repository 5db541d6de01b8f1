/*
 * Returns the videowall configuration from the config store to callers that pass
 * CanBrowseVideowall. Registration requires a license but not authentication, so credentials are
 * checked here. A refusal runs the anti-flood check before ConfigStorageAuthException is thrown.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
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
        NeedLicense = true,
        NeedSameVersion = true)]
    class GetVideowallConfigRequestProcessor
        : StreamedRedirectProcessor<GetVideowallConfigRequest, VideowallConfig>
    {
        readonly AuthorizationChecker authorizationChecker;

        public GetVideowallConfigRequestProcessor(
            IVideowallServerContext serverContext,
            IAppServiceHost host
            )
            : base(
            host.StorageConnector(),
            serverContext.ConfigDataProvider())
        {
            authorizationChecker = serverContext.VideowallStateTracker();
        }


        protected override VideowallConfig CreateLocalResult(GetVideowallConfigRequest request)
        {
            // The label passed with the credentials combines this processor's text and the target
            // server URL, separated by two spaces.
            if (!authorizationChecker.CanBrowseVideowall(request.AuthInfo, ToString() + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }


            return configStore.GetVideowallConfig();
        }
    }
}
