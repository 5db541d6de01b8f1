/*
 * Runs a background loop that, every 2 or 10 seconds, asks each connected processor client for its
 * monitor state, gathers the replies together with the console connection list, and writes the
 * result as a serialized label for this server into the config storage. Restart cancels any
 * running loop and starts a new one, so only the newest loop keeps sending. Each cycle runs on a
 * long running task and fans out into one long running task per client, with a shared
 * ConcurrentBag collecting the replies. Failures of single clients, of the storage write or of a
 * whole cycle are logged and the loop goes on.
 */
namespace AnalystConfiguration
{
    using System;
    using Gardalor.Monitoring;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.ConfigProviding;
    using AppEnvironment;

    /// <summary>
    /// Periodically sends information about the clients connected to the server to the config storage
    /// </summary>
    internal class ClientsInfoSender
    {
        /// <summary>
        /// How often info is sent by default
        /// </summary>
        private const int SendingClientsInfoIntervalMilliseconds = 2000;

        /// <summary>
        /// How often info is sent when increased update intervals are used
        /// </summary>
        private const int ExtendedSendingClientsInfoIntervalMilliseconds = 10000;

        /// <summary>
        /// The server services host
        /// </summary>
        private readonly IAppServiceHost serverProvidingService;

        /// <summary>
        /// Passed to each RemoteCommandDispatcher that queries a client.
        /// </summary>
        private readonly IVideowallServerContext videowallServerContext;

        /// <summary>
        /// Source of the connection list that is filtered to console clients; it is not checked for
        /// null.
        /// </summary>
        private readonly IPortNotifier clientProvidingService;

        /// <summary>
        /// Fixed at construction: 10000 ms when the single server config asks for increased update
        /// intervals, otherwise 2000 ms.
        /// </summary>
        private readonly int _sendingClientsInfoIntervalMilliseconds;

        /// <summary>
        /// Signals the methods used in tasks to cancel that they should be stopped
        /// </summary>
        private System.Threading.CancellationTokenSource backgroundUpdatingCancelationTokenSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientsInfoSender"/> class.
        /// </summary>
        /// <param name="serverProvidingService">The server services host.</param>
        /// <param name="videowallServerContext">The videowall server context.</param>
        /// <param name="clientProvidingService">The service providing the connected clients.</param>
        /// <exception cref="ArgumentNullException">Thrown if the <paramref name="serverProvidingService"/> is null.</exception>
        public ClientsInfoSender(IAppServiceHost serverProvidingService,
            IVideowallServerContext videowallServerContext,
            IPortNotifier clientProvidingService)
        {
            // Only the services host is required; it supplies the config reader and the storage
            // connector.
            if (serverProvidingService == null)
            {
                throw new ArgumentNullException(nameof(serverProvidingService));
            }

            this.serverProvidingService = serverProvidingService;
            this.videowallServerContext = videowallServerContext;
            this.clientProvidingService = clientProvidingService;
            // A missing single server config yields null here and falls back to the 2000 ms
            // default.
            var config = serverProvidingService.ConfigReader().TryGetSingleServerConfig()?.Config;
            this._sendingClientsInfoIntervalMilliseconds = config != null && config.NeedUseIncreasedUpdateIntervals ?
                ExtendedSendingClientsInfoIntervalMilliseconds : SendingClientsInfoIntervalMilliseconds;
        }

        /// <summary>
        /// Starts a task that periodically sends client information.
        /// </summary>
        public void Restart()
        {
            // The provider is created once per Restart and reused by every cycle of the new loop.
            var processorInfoProvider = new ProcessorInfoProvider(this.serverProvidingService);

            // Interrupt the previously launched cycle
            this.backgroundUpdatingCancelationTokenSource?.Cancel();
            // A fresh source gives the new loop its own token, so the cancellation just sent to
            // the old loop does not stop it.
            this.backgroundUpdatingCancelationTokenSource = new System.Threading.CancellationTokenSource();
            // The task is not awaited; Restart returns as soon as the loop is scheduled.
            Task.Run(() => this.SendConsoleClientsInfoPeriodically(
                processorInfoProvider,
                this.backgroundUpdatingCancelationTokenSource.Token));
        }

        /// <summary>
        /// Sends client information in cycle until cancelled.
        /// </summary>
        /// <param name="processorInfoProvider">Provides the connected clients.</param>
        /// <param name="cancellationToken">Indicates the need to cancel the method.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task SendConsoleClientsInfoPeriodically(ProcessorInfoProvider processorInfoProvider, System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                // The token is checked before each cycle; a cancellation during the delay ends the
                // loop through the outer catch instead.
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        await this.CollectAndSendAllClientsInfoAsync(processorInfoProvider).ConfigureAwait(false);
                    }
                    catch (System.OperationCanceledException)
                    {
                        // Rethrown so that a cancellation leaves the loop rather than being logged
                        // as a send error.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        StorageLoggers.LogError(ex, "Error sending client data on EXK");
                    }

                    // The delay starts after a cycle ends, so the time between sends is the
                    // interval plus the cycle's duration; for example, a 500 ms cycle at the 2000
                    // ms default gives about 2.5 s between sends.
                    await Task.Delay(this._sendingClientsInfoIntervalMilliseconds, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (System.OperationCanceledException)
            {
                // nothing to do, the task is exiting
            }
        }

        /// <summary>
        /// Starts collecting and sending the clients info in a long running task.
        /// </summary>
        /// <param name="processorInfoProvider">Provides the connected clients.</param>
        /// <returns>Task info.</returns>
        private Task CollectAndSendAllClientsInfoAsync(ProcessorInfoProvider processorInfoProvider)
        {
            // LongRunning hints the scheduler to give the cycle its own thread, since the cycle
            // blocks in Task.WaitAll on all client tasks.
            var task = new Task(() => this.CollectAndSendAllClientsInfo(processorInfoProvider), TaskCreationOptions.LongRunning);
            task.Start();
            return task;
        }

        /// <summary>
        /// Gets list info about console clients
        /// </summary>
        /// <returns>List RemoteConnectionInfo</returns>
        private List<RemoteConnectionInfo> GetListInfoAboutConsoleClients()
        {
            return this.clientProvidingService.GetClientConnections()
                .Where(clientInfo =>
                    clientInfo.ClientType == ClientType.Console || clientInfo.ClientType == ClientType.VideowallConsole).ToList();
        }

        /// <summary>
        /// Collects information about all clients connected to the server and sends it to the config storage
        /// </summary>
        /// <param name="processorInfoProvider">Provides the connected clients.</param>
        private void CollectAndSendAllClientsInfo(ProcessorInfoProvider processorInfoProvider)
        {
            try
            {
                // Materialized once so its count can size the task array.
                var consoleClients = processorInfoProvider.GetConnectedProcessors().ToList();
                var serverGuid = this.serverProvidingService.ConfigReader().TryGetServerId();

                var remoteClientsInfoList = new ConcurrentBag<RemoteClientInfo>();
                // One slot per client, filled in the loop below.
                var tasks = new Task[consoleClients.Count];
                var i = 0;
                foreach (var consoleClient in consoleClients)
                {
                    var task =
                        this.ExecuteForOneClientAsync(consoleClient, remoteClientsInfoList);
                    tasks[i] = task;
                    i++;
                }

                // Blocks until every client task ends; ExecuteForOneClient catches its own errors,
                // so one failing client does not fail the cycle. With no clients the array is
                // empty, this returns at once and an empty result is still sent.
                Task.WaitAll(tasks);
                // The console list comes from the connection notifier, regardless of which
                // processors answered.
                var consoleClientsInfoList = this.GetListInfoAboutConsoleClients();
                var serverRemoteClientsInfo = new ServerRemoteClientsInfo(
                    serverGuid,
                    remoteClientsInfoList.ToList(),
                    consoleClientsInfoList);
                // The whole snapshot is written as one serialized string keyed by this server's
                // id.
                var serverSerializedStr = RemoteClientLookup.SerializeObject(serverRemoteClientsInfo);
                try
                {
                    // A new storage session is created on every cycle.
                    this.serverProvidingService.StorageConnector().CreateStorageSession().SetServerLabel(
                        serverSerializedStr,
                        serverGuid);
                }
                catch (ConfigStorageException ex)
                {
                    // Storage errors are logged here, apart from other failures, which the outer
                    // catch reports.
                    StorageLoggers.LogError(ex, "Error sending client data on EXK");
                }
            }
            catch (Exception ex)
            {
                StorageLoggers.LogError(ex,
                    "ServerClientsInfoService. Error while collect and send info about all clients");
            }
        }

        /// <summary>
        /// For one client, calls <see cref="RemoteCommandDispatcher"/>
        /// asynchronously and adds information in remoteClientsInfoList.
        /// </summary>
        /// <param name="clientInfo">Information about the client</param>
        /// <param name="remoteClientsInfoList">Common list with the results of all clients</param>
        /// <returns>Task info.</returns>
        private Task ExecuteForOneClientAsync(ProcessorClientInfo clientInfo,
            ConcurrentBag<RemoteClientInfo> remoteClientsInfoList)
        {
            // Each client gets its own long running task so a slow remote call does not hold up
            // the others.
            var task = new Task(() => this.ExecuteForOneClient(clientInfo, remoteClientsInfoList), TaskCreationOptions.LongRunning);
            task.Start();
            return task;
        }

        /// <summary>
        /// Calls <see cref="RemoteCommandDispatcher"/> for one client and adds information in remoteClientsInfoList
        /// </summary>
        /// <param name="clientInfo">Information about the client</param>
        /// <param name="remoteClientsInfoList">Common list with the results of all clients</param>
        private void ExecuteForOneClient(ProcessorClientInfo clientInfo,
            ConcurrentBag<RemoteClientInfo> remoteClientsInfoList)
        {
            try
            {
                // The monitor request targets the id returned by this client's GetServerId.
                var clientGetMonitorInfoProcessor = new GetMonitorInfoProcessor { MonitorId = clientInfo.GetServerId() };
                // A new dispatcher is built for every client call.
                var clientProcessorWrapper = new RemoteCommandDispatcher(this.serverProvidingService, this.videowallServerContext);
                ClientMonitorInfo clientInfoFromMonitor = null;
                try
                {
                    // A failure of the remote call is logged and leaves the result null, so the
                    // client is then skipped.
                    clientInfoFromMonitor = (ClientMonitorInfo)clientProcessorWrapper.ExecuteOnClientSide(clientGetMonitorInfoProcessor);
                }
                catch (Exception ex)
                {
                    StorageLoggers.LogError(ex, $"error get clients info (ExecuteForCurrentServer) {clientGetMonitorInfoProcessor.Hostname}");
                }

                // Clients that gave no monitor info are left out of the bag, so the sent list may
                // be shorter than the processor list.
                if (clientInfoFromMonitor == null)
                {
                    return;
                }

                var userRights = new RemoteClientUserRights();

                // The GetEndpoint value is what fills the user name argument of the connection
                // info.
                var currentUserName = clientInfo.GetEndpoint();

                var remoteClientInfo =
                    new RemoteConnectionInfo(
                        clientInfo.GetAddress(),
                        clientInfo.GetDisplayName(),
                        currentUserName,
                        clientInfo.GetProcessorId(),
                        clientInfo.GetServerId());

                // Without a user the rights keep their defaults and the display name stays the one
                // from GetDisplayName.
                if (clientInfo.GetUser() != null)
                {
                    userRights.MessengerCanReceiveMessages = clientInfo.GetUser().Group.MessengerCanReceiveMessages;
                    remoteClientInfo.DisplayName = clientInfo.GetUser().DisplayName;
                }

                var remoteClientInfoFull = new RemoteClientInfo(
                    clientInfoFromMonitor.ActiveGridMode,
                    clientInfoFromMonitor.MonitoringGridInfo,
                    remoteClientInfo,
                    userRights);

                // ConcurrentBag lets all client tasks add at the same time without extra locking.
                remoteClientsInfoList.Add(remoteClientInfoFull);
            }
            catch (Exception ex)
            {
                // Any other failure for this client is logged with its address, server id and
                // endpoint, and the client is left out.
                StorageLoggers.LogError(
                    ex,
                    $"error while processing client; ip = {clientInfo.GetAddress()}, " +
                    $"monitorId = {clientInfo.GetServerId()}, userName = {clientInfo.GetEndpoint()}");
            }
        }
    }
}
