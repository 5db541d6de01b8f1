/*
 * Records a server's platform information on the inherited config observer once the caller passes
 * the configure check. A failed check calls the anti-flood check and throws
 * ConfigStorageAuthException out of ApplyCommand.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
    class SaveServerPlatformInformationRequestProcessor : CommandRedirectProcessor
    <SaveServerPlatformInformationRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;

        public   SaveServerPlatformInformationRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override void ApplyCommand(SaveServerPlatformInformationRequest request)
        {
            
            // The description passed with the credentials is this processor's text followed by the
            // request's server URL.
            if (!authorizationChecker.CanConfigure
                (request.AuthInfo,this+"  "+request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException
                    (string.Format("{0}: Incorrect authorization on the repository.", this));
            }

            // Passed through as given, keyed by ChangedServerId.
            var platformInformation = request.PlatformInformation;
            configObserver.                    
                SetServerPlatform(request.ChangedServerId, platformInformation);
        }
    }
}
