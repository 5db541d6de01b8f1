/*
 * Updates a server's network information on the inherited config observer, gated by the same
 * configure check as the other server-property processors. There is no try block, so the auth
 * exception and observer errors propagate from ApplyCommand as they are.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.ConfigWriter;
using ConfigStorage;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
    class SaveServerNetworkInfoRequestProcessor : CommandRedirectProcessor
    <SaveServerNetworkInfoRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;

        public   SaveServerNetworkInfoRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override void ApplyCommand(SaveServerNetworkInfoRequest request)
        {
            
            if (!authorizationChecker.CanConfigure
                (request.AuthInfo,this+"  "+request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException
                    (string.Format("{0}: Incorrect authorization on the repository.", this));
            }
            // The whole ServerNetworkInfo object for ChangedServerId is handed over in one call.
            configObserver.                    
                SetServerNetwork(request.ChangedServerId,request.ServerNetworkInfo);
        }
    }
}
