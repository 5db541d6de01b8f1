/*
 * Runs a remote command in one of three ways: in-process, on a connected desktop client, or by
 * forwarding it to the central server. On the central server, a ClientSideProcessor is wrapped in
 * a system event and pushed to the event translator of the matching connected client. The calling
 * thread then blocks on a wait handle keyed by the processor Id until SetCommandResult stores a
 * result for that Id and signals it. Both static dictionaries are shared by all instances and
 * guarded by one lock. On any other server every command is redirected to the central server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;
using ConfigStorage.RequestProcessors;

namespace AnalystConfiguration
{
    internal class RemoteCommandDispatcher
    {
        private readonly IAppServiceHost _serverProvidingService;
        private readonly IVideowallServerContext _clientsProvidingService;
        /// <summary>
        /// Pending client-side calls keyed by command Id; static, so a result delivered through any
        /// dispatcher instance wakes a waiter created by another.
        /// </summary>
        private static readonly Dictionary<Guid, ManualResetEvent> ClientCommandsWaitHandles = new Dictionary<Guid, ManualResetEvent>();
        /// <summary>
        /// Results written by SetCommandResult; an entry is added only while a handle with the same
        /// Id is registered, and both are removed together in ExecuteOnClientSide's finally block.
        /// </summary>
        private static readonly Dictionary<Guid, RemoteClientCommandResult> ClientCommandsResults = new Dictionary<Guid, RemoteClientCommandResult>();
        public RemoteCommandDispatcher(IAppServiceHost serverProvidingService, IVideowallServerContext clientsProvidingService)
        {
            if (serverProvidingService == null)
                throw new ArgumentNullException("serverProvidingService");

            _serverProvidingService = serverProvidingService;
            // Not null-checked; it is only used in FindSuitableInfoChannelProcessor when the
            // processor has no MonitorId.
            _clientsProvidingService = clientsProvidingService;
        }

        public object ExecuteRemoteCommand(RemoteCommandProcessor commandProcessor, ICommand command, AuthInfo authInfo)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException("commandProcessor");
            if (authInfo == null)
                throw new ArgumentNullException("authInfo");

            // Only the central server dispatches itself: plain processors run here, while
            // ClientSideProcessor instances are sent to a client.
            if (_serverProvidingService.StorageConnector().IsCentralServer())
            {
                var clientSideProcessor = commandProcessor as ClientSideProcessor;

                return clientSideProcessor == null ? commandProcessor.Execute(command) : ExecuteOnClientSide(clientSideProcessor);
            }
            
            return PerformRedirect(commandProcessor, authInfo);
        }

        private CommonConfig GetConfig()
        {
            return _serverProvidingService.VideowallConfigStore().GetConfig();
        }

        public object ExecuteOnClientSide(ClientSideProcessor clientSideProcessor)
        {
            if (clientSideProcessor == null)
                throw new ArgumentNullException("clientSideProcessor");

            // The handle is registered before the event is sent because SetCommandResult drops
            // results whose Id has no handle; Add throws if a call with the same Id is already
            // pending.
            var manualResetEvent = new ManualResetEvent(false);

            lock(ClientCommandsWaitHandles)
                ClientCommandsWaitHandles.Add(clientSideProcessor.Id, manualResetEvent);

            try
            {
                // The event's server Id is this server's own entry in the config; First throws
                // InvalidOperationException if that server is missing from the Servers list.
                var commandEvent = CoreEvent.CreateSystemEvent(
                    new UnifiedExternalCommandEvent(
                        GetConfig().Servers.First(x => x.Id == ChannelEventPublisher.GetServerId()).Id,
                        clientSideProcessor, clientSideProcessor.MonitorId),
                    EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.Default));

                SendEventInfoChannel(clientSideProcessor, commandEvent);

                // Fire-and-forget commands return null without waiting; the finally block still
                // unregisters the Id, so a late result is discarded.
                if (clientSideProcessor.DisableDeliveryNotification)
                    return null;

                // Waits at most 60000 ms (60 s); on expiry a TimeoutException naming the client's
                // hostname is thrown and the finally block cleans up.
                if (!manualResetEvent.WaitOne(60000))
                    throw new TimeoutException("Customer response, IP = " + clientSideProcessor.Hostname);

                RemoteClientCommandResult result;

                // Read under the same lock that SetCommandResult holds when it stores the result,
                // so the entry is fully added before it is read.
                lock (ClientCommandsWaitHandles)
                    result = ClientCommandsResults[clientSideProcessor.Id];

                // An exception raised on the client is rethrown here wrapped in ExecuteException,
                // with the client's exception kept as the inner one.
                if (result.ExecutionException != null)
                    throw new ExecuteException("An error in the execution of the command on the client side has occurred.", result.ExecutionException);

                return result.ResultObject;
            }
            finally
            {
                // Runs on every exit path (return, timeout, send failure, client error), so
                // entries never outlive the call that created them.
                lock (ClientCommandsWaitHandles)
                {
                    ClientCommandsWaitHandles.Remove(clientSideProcessor.Id);
                    ClientCommandsResults.Remove(clientSideProcessor.Id);
                }
            }
        }

        /// <summary>
        /// Matches a result to a waiting call by RemoteClientCommandId; results for unknown or
        /// already finished Ids are ignored. A second result for the same still-pending Id makes
        /// Add throw, because the first one is still stored.
        /// </summary>
        public void SetCommandResult(RemoteClientCommandResult remoteClientCommandResult)
        {
            if (remoteClientCommandResult == null)
                throw new ArgumentNullException("remoteClientCommandResult");

            lock (ClientCommandsWaitHandles)
            {
                ManualResetEvent waitHandle;

                if (ClientCommandsWaitHandles.TryGetValue(remoteClientCommandResult.RemoteClientCommandId, out waitHandle))
                {
                    ClientCommandsResults.Add(remoteClientCommandResult.RemoteClientCommandId, remoteClientCommandResult);
                    waitHandle.Set();
                }
            }
        }
        
        #region System methods

        /// <summary>
        /// Any failure is logged and then rethrown to the caller.
        /// </summary>
        private object PerformRedirect(RemoteCommandProcessor commandProcessor, AuthInfo authInfo)
        {
            try
            {
                // The target URL is built from the storage location reported by the storage
                // connector and the current network protocol. The processor and the caller's auth
                // info travel in the request, and the object received back is returned as the
                // command's result.
                var centralServerLocation = _serverProvidingService.StorageConnector().GetStorageInfo().StorageLocation;
                var protocol = NetworkProtocolProvider.GetNetworkProtocol();

                return ProxyRequestSession.ReceiveObject(
                    new RedirectClientSideProcessorRequest(
                        new ServerUrls(centralServerLocation, protocol),
                        authInfo, commandProcessor));
            }
            catch (Exception e)
            {
                ErrorLog.LogError(e, "fdkgkgfm,dgfldgffdg");
                throw;
            }
        }

        #endregion

        #region Client search

        /// <summary>
        /// Throws ClientNotFoundExecuteException when no connected client matches, so
        /// ExecuteOnClientSide leaves through its finally block without waiting.
        /// </summary>
        private void SendEventInfoChannel(ClientSideProcessor clientSideProcessor, CoreEvent commandEvent)
        {
            var processor = FindSuitableInfoChannelProcessor(clientSideProcessor);

            if (processor == null)
                throw new ClientNotFoundExecuteException("Not found suitable info channel to send an event containing the command");

            processor.SendEventSafe(commandEvent);
        }

        /// <summary>
        /// If a hostname is given, every address it resolves to via DNS is matched against the
        /// client's IP string, which must be equal to it. Otherwise the login
        /// must match exactly. Both paths also require the same monitor number.
        /// </summary>
        private bool CheckForSuitability(ClientSideProcessor server, RemoteClientInfo info)
        {
            if (!string.IsNullOrEmpty(server.Hostname))
            {
                // Resolution runs once per candidate client; if the hostname cannot be resolved,
                // Dns.GetHostAddresses throws and the whole client search fails.
                var hostAddressSuitable = Dns.GetHostAddresses(server.Hostname).Any(
                    ip => string.Equals(info.RemoteConnectionInfo.IpAddress, ip.ToString(), StringComparison.OrdinalIgnoreCase));
                var monitorSuitable = info.MonitorInfo.MonitorNum == server.Monitor;

                return hostAddressSuitable && monitorSuitable;
            }

            // The login comparison is ordinal and case-sensitive, unlike the case-insensitive IP
            // comparison above.
            return !string.IsNullOrEmpty(server.ClientLogin) && server.ClientLogin.Equals(info.RemoteConnectionInfo.UserName) && info.MonitorInfo.MonitorNum == server.Monitor;
        }


        private IRequestProcessorInfo FindSuitableInfoChannelProcessor(ClientSideProcessor clientSideProcessor)
        {
            // Collects the event translators of all registered sessions that implement
            // IRequestProcessorInfo; the query is lazy and is enumerated anew by each
            // FirstOrDefault below.
            var connectedToCentralServerClients = ProcessorRegistry.GetAllSessions().
                Where(x => x.Value.GetEventTranslator() is IRequestProcessorInfo).
                Select(x => x.Value.GetEventTranslator()).
                Cast<IRequestProcessorInfo>();

            // An explicit MonitorId bypasses hostname and login matching entirely.
            if (clientSideProcessor.MonitorId != Guid.Empty)
                return connectedToCentralServerClients.FirstOrDefault(processor => processor.GetMonitorInfo().MonitorId == clientSideProcessor.MonitorId);

            var remoteClients = _clientsProvidingService.ConfigDataProvider().GetRemoteClientsInfo();

            // Candidates are limited to this server's desktop clients that pass
            // CheckForSuitability.
            var suitableClients =
                remoteClients.GetAllDesktopClientsInfo(ChannelEventPublisher.GetServerId()).Where(
                    info => CheckForSuitability(clientSideProcessor, info)).ToList();

            if (!suitableClients.Any())
                return null;

            // Only the first suitable client is used, even if several qualify; the result is null
            // when that client's monitor has no connected translator.
            return connectedToCentralServerClients.FirstOrDefault(processor => processor.GetMonitorInfo().MonitorId == suitableClients.First().RemoteConnectionInfo.MonitorId);
        }
        #endregion
    }
}
