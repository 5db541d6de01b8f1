/*
 * Applies an attach-system-to-storage command. The caller's right to configure is checked, then
 * the attached configuration is written to the server config observer under the current user. Two
 * exception types pass through unchanged, so callers can tell an existing server or a failed login
 * apart from other failures, which are wrapped.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.ConfigWriter;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = true, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class AttachSystemToStorageRequestProcessor : CommandRedirectProcessor
    <AttachSystemToStorageRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;
        private readonly IServerConfigObserver serverConfigObserver;

        public   AttachSystemToStorageRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            authorizationChecker = context.VideowallStateTracker();
            serverConfigObserver = context.ConfigObserver();
        }

        protected override void ApplyCommand(AttachSystemToStorageRequest request)
        {
            try
            {
                // The second argument is a description made of this processor's text and the
                // request's server URL.
                if (!authorizationChecker.
                    CanConfigure(
                        request.AuthInfo, 
                        this+"  "+request.ServerUrl))
                {
                    CheckAntiFloodWhenIncorrectLoginOrPassword();
                    throw new ConfigStorageAuthException( 
                        string.Format("{0}: Incorrect authorization on the repository.", this));
                }

                serverConfigObserver.UpdateUserConfig(
                    request.AttachedConfig, 
                    User);
            }
            catch (ConfigStorageServerAlreadyExistsException)
            {
                // Rethrown as-is, so the already-exists and auth failures keep their own types;
                // the final catch wraps everything else in ConfigStorageException.
                throw;
            }
            catch (ConfigStorageAuthException)
            {
                throw;
            }
            catch(System.Exception ex)
            {
                throw new ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
        }
    }
}
