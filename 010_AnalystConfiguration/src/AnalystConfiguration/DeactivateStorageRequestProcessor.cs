/*
 * Deactivates storage by clearing every server from the config observer once the caller's rights
 * are confirmed against the common config. A failed config read is logged and the rights check is
 * skipped, as in activation, but the config is read through the config data provider. Every
 * exception, including the no-rights one thrown here, leaves ApplyCommand wrapped in a
 * ConfigStorageException.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.ConfigWriter;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class DeactivateStorageRequestProcessor : CommandRedirectProcessor
    <DeactivateStorageRequest>
    {
        private readonly IVideowallServerContext serverContext;

        public   DeactivateStorageRequestProcessor(IAppServiceHost host,IVideowallServerContext context):
            base(host.StorageConnector(),
                context.ConfigObserver())
        {
            serverContext = context;
        }

        protected override void ApplyCommand(DeactivateStorageRequest request)
        {
            
            try
            {
                // Stays null if the read throws; a null config skips the rights check below, and
                // all servers are still cleared.
                Gardalor.Config.CommonConfig commonConfig = null;
                try
                {
                    //попытка загрузить конфигурацию
                    commonConfig = serverContext.ConfigDataProvider().
                        GetCommonConfig();
                }
                catch (System.Exception ex)
                {
                    StorageLoggers.MainLogger().
                        Error(ex, "Unable to read the configuration required to verify the rights to set the status of the repository.");
                }

                if (commonConfig != null && 
                    !CommonConfigExtensions.
                        CanUserConfigure(
                            commonConfig, 
                            request.AuthInfo))
                {
                    CheckAntiFloodWhenIncorrectLoginOrPassword();
                    StorageLoggers.MainLogger().
                        Write(
                            string.Format("Unable to deactivate the EXK.At the user {0} No rights to configuration.", 
                                request.AuthInfo));
                    throw new ConfigStorageNoRigthsToConfigureException(
                        string.Format("User {0} has no access rigths to configure (set storage)", request.AuthInfo));
                }

                // Removes all servers, not just one; no storage id is taken from the request.
                serverContext.ConfigObserver().
                    ClearAllServers();
            }
            catch (System.Exception ex)
            {
                // The no-rights exception is wrapped too, so callers see it only as the inner
                // exception.
                throw new ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
        }
    }
}
