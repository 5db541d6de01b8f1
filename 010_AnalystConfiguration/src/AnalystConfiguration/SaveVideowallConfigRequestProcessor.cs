/*
 * Replaces the videowall configuration through the inherited config observer once the caller's
 * right to configure the videowall is confirmed.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
    class SaveVideowallConfigRequestProcessor : CommandRedirectProcessor
    <SaveVideowallConfigRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;

        public   SaveVideowallConfigRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
        }

        protected override void ApplyCommand(SaveVideowallConfigRequest request)
        {
            
            // Uses CanConfigureVideowall, a separate right from the CanConfigure check used by the
            // other save processors; a failed check calls the anti-flood check and then throws.
            if (!authorizationChecker.CanConfigureVideowall
                (request.AuthInfo,this+"  "+request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new ConfigStorageAuthException(
                    string.Format("{0}: Incorrect authorization on the repository.", this));
            }

            // The whole new configuration is passed in one call; there is no try block, so errors
            // propagate as they are.
            configObserver.UpdateVideowallConfig(request.NewVideowallConfig);
        }
    }
}
