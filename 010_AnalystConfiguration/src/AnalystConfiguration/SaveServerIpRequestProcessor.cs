/*
 * Sets a server's IP on the inherited config observer after checking that the caller may
 * configure. This processor has no try block, so the auth exception and any observer error leave
 * ApplyCommand unchanged.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
    class SaveServerIpRequestProcessor : CommandRedirectProcessor
    <SaveServerIpRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;

        public   SaveServerIpRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override void ApplyCommand(SaveServerIpRequest request)
        {
            
            if (!authorizationChecker.CanConfigure
                (request.AuthInfo,this+"  "+request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException
                    (string.Format("{0}: Incorrect authorization on the repository.", this));
            }
            // configObserver is the base field filled from context.ConfigObserver() in the
            // constructor; the new IP is passed to SetServerName.
            configObserver.                    
                SetServerName(request.ChangedServerId, request.ChangedServerIp);
        }
    }
}
