/*
 * Keeps a WebSocket connection to a manipulator server only while at least one user group limits
 * client connections per user, and uses it to ask whether a client may connect, to report removed
 * connections and to push the full connection list after each connect. A config-change event, and
 * the constructor once, start a background refresh. The refresh runs under a semaphore, looks up
 * the storage location and rebuilds the connection only when the URLs or credentials differ from
 * the last ones used. Every command goes through one helper that turns an absent or dropped
 * connection into ManipulatorUnavailableException, which callers swallow, so remote failures never
 * reach them.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.Util.TaskUtility;
using Logging;
using Newtonsoft.Json;
using ServerCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RequestProcessors
{
    internal class MultiServerClientConnectionsService : IRemoteClientControl, IAnalyticsLifecycle
    {
        private readonly ICommonConfigController commonConfigReader;
        private readonly ISingleServerConfigReader singleServerConfigReader;
        private readonly ConnectionRegistry clientConnectionsProvider;
        private readonly AgentSettings agentSettings;
        /// <summary>
        /// URLs and credentials the current connection was built from; a null value makes the next
        /// refresh treat the settings as changed or leaves the service with no connection.
        /// </summary>
        private ServerUrls lastManipulatorUrls;
        private AuthInfo lastAuthInfo;
        /// <summary>
        /// Null whenever no connection exists, which GetResponseOnCommand reports as unavailable.
        /// </summary>
        private WebSocketConnection manipulatorClient;
        private readonly Logger log = LoggerFactory.GetLogger("MultiServerClientConnectionsService");
        /// <summary>
        /// Allows one refresh at a time, so overlapping config events cannot dispose and create
        /// clients concurrently.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);
        public MultiServerClientConnectionsService(ICommonConfigController commonConfigReader, ISingleServerConfigReader singleServerConfigReader, ConnectionRegistry clientConnectionsProvider, AgentSettings agentSettings)
        {
            this.commonConfigReader = commonConfigReader;
            this.singleServerConfigReader = singleServerConfigReader;
            this.clientConnectionsProvider = clientConnectionsProvider;
            this.agentSettings = agentSettings;
            // Subscribing and then calling the handler directly applies the current config without
            // waiting for the first change event.
            this.commonConfigReader.ConfigOnServerChanged += OnConfigOnServerChanged;
            OnConfigOnServerChanged();
        }

        /// <summary>
        /// Returns the server's IsAddedClientConnection only when the reply code is Response. Any
        /// other code, an unavailable manipulator or an error yields true, so access is granted
        /// whenever the limit cannot be checked.
        /// </summary>
        public async Task<bool> CheckAccessAsync(Guid serverId, Guid userId, User user)
        {
            try
            {
                var command = new TryAddClientConnectionCommand(serverId, userId, user);
                var response = await GetResponseOnCommand(command);
                if (response.GetMessageCode() == MessageCode.Response)
                {
                    // The reply payload is UTF-8 JSON.
                    return JsonConvert.DeserializeObject<TryAddClientConnectionResponse>(Encoding.UTF8.GetString(response.GetData())).IsAddedClientConnection;
                }
                log.Warn($"Failed to request Adding Customer Connection " +
                                               $"for client {userId}. ");
            }
            catch (ManipulatorUnavailableException)
            {
            }
            catch (Exception x)
            {
                log.Error(x, $"Failed to request Adding Customer Connection " +
                                                  $"for client {userId} " +
                                                  $"Unknown error.");
            }
            return true;
        }

        /// <summary>
        /// Tells the manipulator to drop the given connections of the executing server; only
        /// Success counts as done, and failures are logged, never thrown.
        /// </summary>
        public async Task NotifyConnectionsAsync(Guid executingServerId, List<RemoteConnectionInfo> remoteConnectionInfos)
        {
            try
            {
                var command = new RemoveClientsConnectionsCommand(executingServerId, remoteConnectionInfos);
                var response = await GetResponseOnCommand(command);
                if (response.GetMessageCode() != MessageCode.Success)
                {
                    log.Info($"Failed to request removal of client connections for customers " +
                                                     $"{string.Join(", ", remoteConnectionInfos)}. " +
                                                     $"EXK returned a mistake: {response.GetMessageCode()}");
                }
            }
            catch (ManipulatorUnavailableException)
            {
            }
            catch (Exception x)
            {
                log.Error(x, $"Failed to request removal of client connections For customers: " +
                                                  $"{string.Join(", ", remoteConnectionInfos)} " +
                                                  $"Unknown error.");
            }
        }

        /// <summary>
        /// Sends this server's complete connection list so the manipulator's records match it after
        /// a connect.
        /// </summary>
        private async Task ForceAddClientConnections(Guid executingServerId, List<RemoteConnectionInfo> remoteConnectionInfos)
        {
            try
            {
                var command = new ForceAddClientConnectionsCommand(executingServerId, remoteConnectionInfos);
                var response = await GetResponseOnCommand(command);
                if (response.GetMessageCode() != MessageCode.Success)
                {
                    log.Info($"Could not send current client server " +
                                                     $"connections on the EXC. EXK returned a mistake: {response.GetMessageCode()}");
                }
            }
            catch (ManipulatorUnavailableException)
            {
            }
            catch (Exception x)
            {
                log.Error(x, $"Could not send current client server " +
                                                  $"connections on the EXC. Unknown error.");
            }
        }

        /// <summary>
        /// Null client, null result, a closed socket and cancellation all become
        /// ManipulatorUnavailableException; any other error is logged with the command type and
        /// rethrown unchanged.
        /// </summary>
        private async Task<CommandResponse> GetResponseOnCommand(BaseClientCommand command)
        {
            if (this.manipulatorClient == null)
            {
                throw new ManipulatorUnavailableException();
            }

            try
            {
                var commandResult = await manipulatorClient.SendCommandAsync(command);
                if (commandResult == null)
                {
                    throw new ManipulatorUnavailableException();
                }

                return commandResult;
            }
            catch (Exception ex) when (ex is WebSocketClosedException || ex is TaskCanceledException)
            {
                throw new ManipulatorUnavailableException();
            }
            catch (Exception x)
            {
                log.Error(x, $"Error while sending command {command.CommandType}");
                throw;
            }
        }

        private async Task DisposeManipulatorClient()
        {
            if (this.manipulatorClient == null)
            {
                return;
            }

            // Stop, dispose, then clear the field, so later commands fail fast through the null
            // check.
            await manipulatorClient.StopAsync();
            this.manipulatorClient.Dispose();
            this.manipulatorClient = null;
        }

        private async Task ConnectManipulatorClient()
        {
            // Null URLs mean no connection is wanted or the lookup failed, so no client is
            // created.
            if (this.lastManipulatorUrls == null)
            {
                return;
            }
            var currentClient = new ConnectionSettings(lastManipulatorUrls, lastAuthInfo);
            manipulatorClient = new WebSocketConnection(currentClient, this.agentSettings);
            // Subscribing before StartAsync ensures the first successful connect already triggers
            // the full sync.
            manipulatorClient.Connected += OnWebSocketConnected;
            await manipulatorClient.StartAsync();
        }

        /// <summary>
        /// Runs on every Connected event and pushes the current connections of this server.
        /// </summary>
        private async void OnWebSocketConnected()
        {
            log.Info($"WebSocketConnection successfully established, " +
                                  $"url = {this.manipulatorClient?.GetServerUrls()}. " +
                                  $"(5489019B-2FD0-4FA2-A37E-93DB2274CA45)");
            var executingServerId = singleServerConfigReader.TryGetServerId();
            var clients = this.clientConnectionsProvider.GetClientConnections();
            await ForceAddClientConnections(executingServerId, clients);
        }

        private void OnConfigOnServerChanged()
        {
            // Runs the refresh on a separate task so the code raising the config event does not
            // wait for network calls.
            TaskLauncher.LaunchTask(LaunchRefresh, "Exception during task execution");
        }

        private async Task RefreshClientManipulatorSettings()
        {
            try
            {
                await semaphore.WaitAsync();
                var commonConfig = commonConfigReader.GetCommonConfig();
                var authInfo = AuthInfo.CreateFromStrings(commonConfig.SuperUser, commonConfig.SuperPass);
                // The connection is needed only if some group enables the per-user limit;
                // otherwise the URLs are cleared and any client is closed.
                var anyCustomerRequiresSingleLoginOnClientServer = commonConfig.UserGroups.Any(group => group.IsLimitOfClientConnectionsPerUserEnabled);
                if (!anyCustomerRequiresSingleLoginOnClientServer)
                {
                    lastManipulatorUrls = null;
                    await DisposeManipulatorClient();
                    return;
                }
                var manipulatorUrls = await GetManipulatorStorageUrl();
                // A failed lookup (null) never counts as a URL change. For example, if the lookup
                // fails while the credentials changed, the code continues, stores null URLs,
                // closes the client, and ConnectManipulatorClient returns without connecting.
                var urlsChanged = manipulatorUrls != null && !manipulatorUrls.Equals(lastManipulatorUrls);
                // A null lastAuthInfo (first run or after an error) always forces a rebuild.
                var authChanged = lastAuthInfo == null || !authInfo.Equals(lastAuthInfo);
                if (!urlsChanged && !authChanged)
                {
                    return;
                }
                // The fields must be updated before connecting, because ConnectManipulatorClient
                // reads them.
                lastAuthInfo = authInfo;
                lastManipulatorUrls = manipulatorUrls;

                await DisposeManipulatorClient();

                await ConnectManipulatorClient();
            }
            catch (Exception x)
            {
                log.Error(x, "Failed to refresh manipulator connection settings.");
                // Clearing both values makes the next refresh rebuild the connection from scratch.
                lastManipulatorUrls = null;
                lastAuthInfo = null;
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Asks this server's own config endpoint, using the super-user credentials, where storage
        /// lives, and builds URLs for the current protocol; any exception returns null.
        /// </summary>
        private async Task<ServerUrls> GetManipulatorStorageUrl()
        {

            try
            {
                var commonConfig = commonConfigReader.GetCommonConfig();
                var serverId = singleServerConfigReader.TryGetServerId();
                var server = commonConfig.GetServer(serverId);
                var authInfo = AuthInfo.CreateFromStrings(commonConfig.SuperUser, commonConfig.SuperPass);
                var protocol = NetworkProtocolProvider.GetProtocol();
                var manipulationConfigProvider = new ConfigProvider(server.GetServerUrls(protocol), authInfo);

                var storageServerLocation = await GetStorageLocationWithRetries(manipulationConfigProvider);

                return new ServerUrls(storageServerLocation, protocol);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<ServerLocation> GetStorageLocationWithRetries(ConfigProvider manipulatorConfigProvider)
        {
            // Up to three attempts with a one-second wait after each failure, about three seconds
            // at most, then null.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    return manipulatorConfigProvider.GetStorageLocation(true);
                }
                catch
                {
                    await Task.Delay(1000);
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the refresh as a Task-returning delegate for TaskLauncher.
        /// </summary>
        private async Task LaunchRefresh()
        {
            await RefreshClientManipulatorSettings();
        }
    }
}
