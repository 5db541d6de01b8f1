/*
 * Saves a server's time zone id through the inherited config observer, after the caller's rights
 * are checked with a description built once from this processor and the request's server URL.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    /// <summary>
    /// NeedConfig is not set here, so it keeps the attribute's default.
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, CanExecuteWhenIncorrectState = false)]
    class SaveServerTimeZoneRequestProcessor : CommandRedirectProcessor
    <SaveServerTimeZoneRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;

        public   SaveServerTimeZoneRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override void ApplyCommand(SaveServerTimeZoneRequest request)
        {
            var thisRequestDescription = this + "  " + request.ServerUrl;
            
            if (!authorizationChecker.CanConfigure
                (request.AuthInfo,thisRequestDescription))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException
                    (string.Format("{0}: Incorrect authorization on the repository.", this));
            }

            // Exceptions from this observer call are not caught and leave ApplyCommand unchanged.
            configObserver.                    
                SetServerAddress(request.ChangedServerId, request.TimeZoneId);
        }
    }
}
