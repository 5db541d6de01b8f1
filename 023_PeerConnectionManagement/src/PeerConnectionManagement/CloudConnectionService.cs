/*
 * Connects a user through the cloud account service and turns the response into an exception or a
 * ConnectionResult. It first fetches the user's connection information. Depending on whether that
 * information lists cloud systems, a main peer server, both or neither, it then downloads configs
 * from those servers. Cloud systems are queried in parallel, one task each; their configs are
 * cached, ranked by the signal server selector and have their plans registered, while the peer
 * server is queried directly. ConnectUser is the entry point: it sets the endpoint URL first and
 * hands the received information to the connection listener before any config is fetched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

using Gardalor;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.CloudIntegration.Common;
using Gardalor.ClientServer;
using Gardalor.Util.TaskUtility;
using Gardalor.Util;
using Gardalor.Config;

using Tuple = System.Tuple<Gardalor.ClientServer.ServerUrls, Gardalor.Config.CommonConfig>;

namespace PeerConnectionManagement
{
    internal class CloudConnectionService: CloudMergeUtilities.ICloudConnectionService,
                                            Contracts.IBackgroundWorker
    {
        private readonly CloudMergeUtilities.CloudAuthClient authClient;
        private readonly ISignalServerSelector signalServerSelector;
        private readonly IUserConnectionListener userConnectionListener;
        private readonly CloudMergeUtilities.ServerClientFactory serverClientFactory;
        private readonly CloudMergeUtilities.ApiEndpointProvider apiEndpointProvider;
        /// <summary>
        /// Receives the plans of every config fetched from cloud systems, through RegisterPlans.
        /// </summary>
        private readonly ConfigStorage.IPlanRegistry planRegistry;
        private readonly ConfigStorage.IConfigCache configCache;

        public CloudConnectionService(
            CloudMergeUtilities.CloudAuthClient authClient,
            ISignalServerSelector signalServerSelector,
            IUserConnectionListener userConnectionListener,
            CloudMergeUtilities.ServerClientFactory serverClientFactory,
            CloudMergeUtilities.ApiEndpointProvider apiEndpointProvider,
            ConfigStorage.IPlanRegistry planRegistry,
            ConfigStorage.IConfigCache configCache)
        {
            this.authClient = authClient;
            this.signalServerSelector = signalServerSelector;
            this.userConnectionListener = userConnectionListener;
            this.serverClientFactory = serverClientFactory;
            this.apiEndpointProvider = apiEndpointProvider;
            this.planRegistry = planRegistry;
            this.configCache = configCache;
        }

        /// <summary>
        /// Returns NoSystems, RequestFailed or a result carrying config. It throws for 401, for
        /// status 460 outside local mode, and for any other non-OK status in local mode.
        /// </summary>
        public CloudMergeUtilities.ConnectionResult ConnectUser(CloudMergeUtilities.IUserContext userContext)
        {
            // Local mode keeps the default cloud URL, while any other mode points the API at the
            // user's own server address before the request is sent.
            bool flag = userContext.GetAuthenticationMode() == AuthenticationMode.Local;
            if (!flag)
            {
                string text = CloudMergeUtilities.UserConnectionHelper.BuildServerUrl(userContext.ServerAddress, userContext.ServerPort, userContext.UseSecureConnection());
                this.apiEndpointProvider.CloudUrl = text;
            }
            else
            {
                this.apiEndpointProvider.Reset();
            }
            // The credentials are read from the auth info here, so this call must run before the
            // user name and password are overwritten further down.
            CloudResponse<CloudUserConnectionInformation> cloudResponse = this.RequestConnectionInformation(userContext);
            // A 401 also sets flag3, so the order of the throws below decides which outcome wins:
            // 401 first, then 460, then the other failures.
            bool flag2 = cloudResponse.Status == System.Net.HttpStatusCode.Unauthorized;
            bool flag3 = cloudResponse.Status != System.Net.HttpStatusCode.OK;
            bool flag4 = cloudResponse.Status == (System.Net.HttpStatusCode)460 && !flag;
            // Any failure drops the URL override, so later requests go to the default cloud URL
            // again.
            if (flag2 || flag3 || flag4)
            {
                this.apiEndpointProvider.Reset();
            }
            if (flag2)
            {
                throw new Gardalor.ClientServer.ServerNotAuthentificatedException(string.Empty);
            }
            if (flag4)
            {
                throw new CloudMergeUtilities.CloudConnectionException(Localization.Messages.CloudAccessDenied());
            }
            if (flag3 && flag)
            {
                throw new CloudRequestException("Error during get user connection information. " + string.Format("Status code: {0}", cloudResponse.Status));
            }
            if (flag3)
            {
                return CloudMergeUtilities.ConnectionResult.RequestFailed;
            }
            CloudUserConnectionInformation data = cloudResponse.Data;
            if (!flag)
            {
                // The typed name is kept as the display name before UserName is replaced by the
                // server login from the response.
                if (string.IsNullOrEmpty(userContext.GetAuthInfo().UserDisplayName))
                {
                    userContext.GetAuthInfo().UserDisplayName = userContext.GetAuthInfo().UserName;
                }
                userContext.GetAuthInfo().UserName = data.ServerLogin;
                userContext.GetAuthInfo().Password = data.PasswordHash;
            }
            userContext.GetAuthInfo().UserType = UserType.CloudUser;
            // Sets the shared authentication mode to Local, whatever mode this call started in.
            CloudMergeUtilities.AuthenticationState.SetAuthenticationMode(AuthenticationMode.Local);
            // The listener gets the information before any config is requested, so it holds the
            // information even when a config step below throws.
            this.userConnectionListener.OnUserConnectionInfo(data);
            CloudConfigIntent cloudConfigIntent = this.GetConfigIntent(data);
            switch (cloudConfigIntent)
            {
                case CloudConfigIntent.None:
                    return CloudMergeUtilities.ConnectionResult.NoSystems;
                case CloudConfigIntent.Cloud:
                    return this.ReceiveCloudConfig(data.SystemsInformation, userContext.GetAuthInfo());
                case CloudConfigIntent.Peer:
                    return new CloudMergeUtilities.ConnectionResult(this.ReceiveServerConfig(userContext.GetServerUrl(), userContext.GetAuthInfo()));
                case CloudConfigIntent.PeerAndCloud:
                    return this.ConnectPeerAndCloud(userContext, data);
                default:
                    throw new ArgumentOutOfRangeException(string.Format("Not supported intent ${0}", cloudConfigIntent));
            }
        }

        /// <summary>
        /// Example: two systems and a null MainServerConnectionInformation give Cloud, while an
        /// empty system list with main server data gives Peer.
        /// </summary>
        private CloudConfigIntent GetConfigIntent(CloudUserConnectionInformation info)
        {
            bool flag = info.SystemsInformation.Any<CloudSystemInfo>();
            bool flag2 = info.MainServerConnectionInformation != null;
            if (flag2 && flag)
            {
                return CloudConfigIntent.PeerAndCloud;
            }
            if (flag)
            {
                return CloudConfigIntent.Cloud;
            }
            if (flag2)
            {
                return CloudConfigIntent.Peer;
            }
            return CloudConfigIntent.None;
        }

        /// <summary>
        /// Both configs are requested even if the first attempt fails. Only when both arrive does
        /// the selector build a combined connection; otherwise the one that arrived is returned,
        /// with a PeerUnreachable warning when only the cloud side succeeded.
        /// </summary>
        private CloudMergeUtilities.ConnectionResult ConnectPeerAndCloud(CloudMergeUtilities.IUserContext userContext, CloudUserConnectionInformation  info)
        {
            CommonConfig cloudConfig;
            bool flag = this.TryReceiveCloudConfig(userContext, info, out cloudConfig);
            CommonConfig commonConfig;
            bool flag2 = this.TryReceivePeerConfig(userContext, out commonConfig);
            bool flag3 = flag && flag2;
            CloudMergeUtilities.ConnectionResult result;
            if (flag3)
            {
                result = this.signalServerSelector.CreateConnection(commonConfig, cloudConfig, info);
            }
            else if (flag)
            {
                result = new CloudMergeUtilities.ConnectionResult(cloudConfig, CloudConfigReceivingWarnings.PeerUnreachable, "");
            }
            else if (flag2)
            {
                result = new CloudMergeUtilities.ConnectionResult(commonConfig);
            }
            else
            {
                result = CloudMergeUtilities.ConnectionResult.AllUnreachable;
            }
            return result;
        }

        /// <summary>
        /// Any exception, including the ConfigProviderException thrown when no cloud system
        /// answered, is logged and turned into false, with config left null.
        /// </summary>
        private bool TryReceiveCloudConfig(CloudMergeUtilities.IUserContext userContext, CloudUserConnectionInformation info, out CommonConfig config)
        {
            config = null;
            try
            {
                CloudMergeUtilities.ConnectionResult connectionResult = this.ReceiveCloudConfig(info.SystemsInformation, userContext.GetAuthInfo());
                config = connectionResult.GetConfig();
                return true;
            }
            catch (Exception ex)
            {
                CloudMergeUtilities.AppLog.Error(ex, "Error on receive cloud CommonConfig");
            }
            return false;
        }

        private bool TryReceivePeerConfig(CloudMergeUtilities.IUserContext userContext, out CommonConfig config)
        {
            config = null;
            try
            {
                config = this.ReceiveServerConfig(userContext.GetServerUrl(), userContext.GetAuthInfo());
                // The peer config is cached under its own Name, whereas cloud configs are cached
                // under the system's name.
                this.configCache.Store(config.Name, config);
                return true;
            }
            catch (Exception ex)
            {
                CloudMergeUtilities.AppLog.Error(ex, "Error on receive peer CommonConfig");
            }
            return false;
        }

        private CommonConfig ReceiveServerConfig(string serverUrl, Gardalor.AuthInfo authInfo)
        {
            ServerUrls serverUrls = new ServerUrls(serverUrl);
            // Opens a client for one URL with the given credentials and asks it for a single user
            // config.
            return this.serverClientFactory.CreateClient(serverUrls, authInfo).GetSingleUserConfig(ClientsConfigPriority.FullGroupAccessSupportNotPrefered);
        }

        private CloudMergeUtilities.ConnectionResult ReceiveCloudConfig(IEnumerable<CloudSystemInfo> systems, Gardalor.AuthInfo authInfo)
        {
            // The tasks run concurrently, so results and failed URLs go into ConcurrentBags. Bag
            // enumeration order is not fixed, so neither is the order of the list given to
            // SelectConfig or of the URLs in the warning text.
            ConcurrentBag<Tuple> concurrentBag = new ConcurrentBag<Tuple>();
            TaskAggregator taskAggregator = new TaskAggregator();
            ServerInfoEx serverInfoEx = null;
            ConcurrentBag<string> wrongUrls = new ConcurrentBag<string>();
            foreach (CloudSystemInfo cloudSystemInfo in systems)
            {
                // Copied into a local per iteration so each task's delegate sees its own URL.
                string server = cloudSystemInfo.ServerUrl;
                taskAggregator.StartNew("ReceiveCommonConfig from " + server + " task", delegate
                {
                    try
                    {
                        CommonConfig commonConfig = this.ReceiveServerConfig(server, authInfo);
                        // An empty ConnectionServerId falls back to the Id of the first server in
                        // the received config.
                        Guid serverId = cloudSystemInfo.ConnectionServerId != Guid.Empty ? cloudSystemInfo.ConnectionServerId : commonConfig.Servers.First<SecServer>().Id;
                        ServerUrls item = new ServerUrls(server) { DestinationServerId = serverId };
                        concurrentBag.Add(new Tuple(item, commonConfig));
                        string name = cloudSystemInfo.Name;
                        this.configCache.Store(name, commonConfig);
                    }
                    catch (ConfigProviderException)
                    {
                        wrongUrls.Add(server);
                    }
                });
            }
            // Blocks the calling thread until every started task has finished.
            taskAggregator.WhenAll().GetAwaiter().GetResult();
            CloudMergeUtilities.UserConnectionHelper.ClientIp = ((serverInfoEx != null) ? serverInfoEx.ClientIp : null);
            List<Tuple> array = concurrentBag.ToList<Tuple>();
            // If no system returned a config, the call throws, however many URLs were marked
            // wrong.
            if (!array.Any<Tuple>())
            {
                throw new ConfigProviderException(Localization.ErrorMessages.ConfigErrors.NoConfigReceived());
            }
            CommonConfig selectedConfig = this.signalServerSelector.SelectConfig(array, authInfo.UserName);
            // The plans of every received config are registered, not only those of the selected
            // one.
            this.RegisterPlans(concurrentBag, selectedConfig, authInfo);
            CloudConfigReceivingWarnings cloudConfigReceivingWarnings = CloudConfigReceivingWarnings.OK;
            string text = string.Empty;
            // Example: two failed URLs give the localized header followed by two lines, one URL
            // each.
            if (wrongUrls.Any<string>())
            {
                text = Localization.Messages.ServerAddressErrors();
                foreach (string str in wrongUrls)
                {
                    text = text + Environment.NewLine + str;
                }
                cloudConfigReceivingWarnings = CloudConfigReceivingWarnings.ServerAddressError;
            }
            return new CloudMergeUtilities.ConnectionResult(selectedConfig, cloudConfigReceivingWarnings, text);
        }

        /// <summary>
        /// Each config's plans are registered under the selected config's Id and that server's
        /// LocalUrl. After that, the selected config's own plans are registered as the merged set.
        /// </summary>
        private void RegisterPlans(IEnumerable<Tuple> receivedConfigs, CommonConfig selectedConfig, Gardalor.AuthInfo authInfo)
        {
            foreach (Tuple tuple in receivedConfigs)
            {
                string localUrl = tuple.Item1.LocalUrl;
                CommonConfig item = tuple.Item2;
                this.planRegistry.RegisterServerPlans(item.Plans, selectedConfig.Id, localUrl, authInfo);
            }
            this.planRegistry.RegisterMergedPlans(selectedConfig.Plans, selectedConfig.Id);
        }

        private CloudResponse<CloudUserConnectionInformation> RequestConnectionInformation(CloudMergeUtilities.IUserContext userContext)
        {
            CloudAccountCredentials cloudAccountCredentials = new CloudAccountCredentials
            {
                UserEmail = userContext.GetAuthInfo().UserName,
                Password = CloudMergeUtilities.PasswordEncoder.Encode(userContext.GetAuthInfo())
            };
            // The async cloud call is run to completion synchronously, so ConnectUser blocks until
            // the response arrives.
            return TaskLauncher.RunTaskSynchronously<CloudResponse<CloudUserConnectionInformation>>(() => this.authClient.GetConnectionInformationAsync(cloudAccountCredentials));
        }
    }
}
