/*
 * Returns the common config info held by the inherited config store, but only to a caller that
 * passes IsAuthorized. Registration needs neither a license nor authentication, so this check is
 * the only credential gate in this processor.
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
    class GetStorageCommonConfigInfoRequestProcessor
        : StreamedRedirectProcessor<GetStorageCommonConfigInfoRequest, CommonConfigInfo>
    {
        readonly AuthorizationChecker authorizationChecker;

        public GetStorageCommonConfigInfoRequestProcessor(IVideowallServerContext serverContext, IAppServiceHost host)
            : base(host.StorageConnector(), serverContext.ConfigDataProvider())
        {
            authorizationChecker = serverContext.VideowallStateTracker();
        }


        protected override CommonConfigInfo CreateLocalResult(GetStorageCommonConfigInfoRequest request)
        {
            // Checks the caller's AuthInfo against a label made from this processor's text and the
            // target server URL. On refusal, the anti-flood check runs before the exception is
            // thrown.
            if (!authorizationChecker.IsAuthorized(request.AuthInfo, ToString() + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            return configStore.GetCommonConfigInfo();
        }
    }
}
