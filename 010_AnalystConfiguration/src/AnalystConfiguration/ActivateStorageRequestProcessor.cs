/*
 * Handles an activate-storage request entirely inside validation. The caller's rights to configure
 * are checked first, then this server is pointed at the storage named in the request. The rights
 * check reads the config from the videowall config store, while the connection details are built
 * from the common config of the config data provider, so the two reads use different sources.
 * ProcessRequestInternal does nothing, so every effect and every error comes from
 * _ValidateRequestSafe, which returns failures instead of throwing them.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class ActivateStorageRequestProcessor : RequestProcessor
    <ActivateStorageRequest>
    {
        private readonly IVideowallServerContext serverContext;
        private readonly IAppServiceHost serviceHost;

        public   ActivateStorageRequestProcessor(IVideowallServerContext context,IAppServiceHost host)
        {
            serverContext = context;
            serviceHost = host;
        }

        protected override void ProcessRequestInternal(
            ActivateStorageRequest request)
        {
            //ничего делать не нужно
        }

        /// <summary>
        /// Returns null on success and otherwise a ConfigStorageException that wraps the cause; the
        /// no-rights exception thrown below is also caught by the outer catch and wrapped the same
        /// way.
        /// </summary>
        protected override System.Exception _ValidateRequestSafe(
            ActivateStorageRequest request)
        {
            
            try
            {
                // Stays null when the store read throws, and a null config skips the rights check
                // below, so activation continues.
                Gardalor.Config.CommonConfig commonConfig = null;
                //пробуем загрузить конфигурацию, так как есть сценарии
                //при которых при активации ECC конфигурации может еще не быть
                //на ECC или ее невозможно десериализовать
                try
                {
                    commonConfig = serviceHost.VideowallConfigStore().
                        GetConfig();
                }
                catch (System.Exception ex)
                {
                    StorageLoggers.
                        LogError(ex, "Unable to read the configuration required to verify the rights to set the status of the repository.");
                }

                if (commonConfig != null && 
                    !CommonConfigExtensions.CanUserConfigure(
                        commonConfig, 
                        request.AuthInfo))
                {
                    CheckAntiFloodWhenIncorrectLoginOrPassword();
                    StorageLoggers.MainLogger().
                        Write(
                            string.Format(
                                "It is impossible to activate the ECC.At the user {0} No rights to configuration.", 
                                request.AuthInfo));

                    throw new Gardalor.ConfigProviding.ConfigStorageNoRigthsToConfigureException(
                        string.Format("User {0} has no access rigths to configure (set storage)", request.AuthInfo));
                }
                
                // The storage id is removed from the observer's server list before the connection
                // details for that same id are read from the common config.
                serverContext.ConfigObserver().
                    RemoveServer(request.StorageId);
                
                var myConfig = serverContext.ConfigDataProvider().
                    GetCommonConfig();
                
                // TryGetServerId supplies this server's own id, which goes into the StorageInfo
                // together with the storage location.
                var serverGuid = serviceHost.ConfigReader().
                    TryGetServerId();

                // The StorageInfo carries this config's super-user credentials, not the requesting
                // user's; request.AuthInfo is passed to ConnectStorage separately.
                var authInfo = Gardalor.AuthInfo.CreateFromStrings(
                    myConfig.SuperUser, 
                    myConfig.SuperPass);
                
                // The location comes from the server entry whose id equals request.StorageId;
                // credentials and server id are attached in the next step.
                var serverLocationWithoutAuth = Gardalor.Config.SecServerExtensions.
                    GetServerLocation(myConfig.GetServer(request.StorageId));

                var serverLocationForExternalEcc = new ConfigStorage.StorageProviding.StorageInfo(
                    authInfo,
                    serverLocationWithoutAuth,
                    serverGuid);

                StorageLoggers.ServerLogger().
                    Write(
                        "ModifyStorageLocation from ActivateStorageRequestProcessor: "
                        + serverLocationForExternalEcc.
                            StorageUrl);
                
                // This is the last step; an exception here is returned wrapped like any other,
                // after RemoveServer has already run.
                serviceHost.StorageConnector().
                    ConnectStorage(
                        request.AuthInfo, 
                        serverLocationForExternalEcc
                    );
            }
            catch (System.Exception ex)
            {
                return new Gardalor.ConfigProviding.ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
            return null;
        }
    }
}
