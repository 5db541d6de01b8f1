/*
 * Answers a parameterless request with diagnostic info for each server the caller's user group may
 * configure. InitializeAsync filters the configured servers through the authorizator and starts
 * one aggregated task per server. It waits for all of them and returns the collected results in an
 * OK payload. Each task queries its server and, on any exception, logs a warning and adds a
 * fallback built from configuration alone. Results come from a concurrent bag, so their order in
 * the list is not fixed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Network;
using Gardalor.Util;
using MessengerBotIntegration.SmartAssistant.RequestProcessors;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    class ServerInfoMultipleRequestProcessor
        : ParameterlessRequestHandler<PayloadWrapper<List<ServerInfoResponse>>>
    {
        private readonly IAuthorizator _authorizator;
        private readonly IBotSession _session;
        private readonly EventAttachments.ErrorLogger _logger = ServiceNames.Diagnostics2;
        /// <summary>
        /// Shared by all tasks of one InitializeAsync call, and emptied after each wait.
        /// </summary>
        private readonly TaskAggregator _taskAggregator = new TaskAggregator();
        internal ServerInfoMultipleRequestProcessor(
            ISmartAssistantClient client,
            SmartAssistantRequest request,
            IBotSession session,
            IAuthorizator authorizator) : base(client, request)
        {
            _session = session;
            _authorizator = authorizator;
        }

        protected override async Task<PayloadWrapper<List<ServerInfoResponse>>> InitializeAsync()
        {
            CommonConfig config = _session.GetConfig();
            // An empty sequence here still produces an OK payload with an empty list.
            IEnumerable<SecServer> allowedServers = FilterService(config);
            var serverResponses = new ConcurrentBag<ServerInfoResponse>();

            foreach (SecServer server in allowedServers)
            {
                _taskAggregator.StartNew($@"Request server({server.Ip}) info Task",
                    () => RequestServerInfo(server, config, serverResponses));
            }

            // The bag is read only after every started task has finished.
            await _taskAggregator.WaitAllAsync(-1);
            _taskAggregator.Clear();
            
            return new PayloadWrapper<List<ServerInfoResponse>>
            {
                Code = System.Net.HttpStatusCode.OK,
                ErrorMessage = string.Empty,
                Payload = serverResponses.ToList()
            };
        }

        private IEnumerable<SecServer> FilterService(CommonConfig config)
        {
            User connectedUser = _authorizator.TryGetAuthenticatedUser(GetAuthInfo());
            IEnumerable<SecServer> secServers = config.Servers;
            // An unauthenticated caller, or a group without the configure right, gets no servers
            // rather than an error.
            if (connectedUser == null || !connectedUser.Group.CanConfigure)
            {
                return Enumerable.Empty<SecServer>();
            }
            List<Guid> allowedToConfigureServersForUserGroup =
                config.GetAllowedToConfigureServersForUserGroup(connectedUser.Group.Id);
            // A hash set keeps each membership test in the Where constant-time.
            var allowedServerIds = new HashSet<Guid>(allowedToConfigureServersForUserGroup);
            secServers = secServers.Where(server => allowedServerIds.Contains(server.Id));
            // Materialized so that the lazy filter is not run again while InitializeAsync
            // enumerates it.
            return secServers.ToList();
        }

        private void RequestServerInfo(
            SecServer server,
            CommonConfig config,
            ConcurrentBag<ServerInfoResponse> serverInfoResponse)
        {
            try
            {
                NetworkProtocol protocol = MessengerBotCommon.NetworkProtocolSelector.GetProtocol();
                var request = new ServerDiagnosticInfoRequest(server.GetServerUrls(protocol));
                // The limit is per server, and the server tasks run concurrently.
                request.TimeoutMs = 7000;

                // If the returned object is not a ServerInfoResponse, the cast throws and the
                // catch below supplies the fallback instead.
                var dataObject = (ServerInfoResponse) MessengerBotCommon.ServerRequestExecutor.ReceiveObject(request);

                serverInfoResponse.Add(dataObject);
            }
            catch (Exception e)
            {
                _logger.Warning(e, $"Error requesting server information {server.Name}. (69B6ABCB-FEDA-4C64-9768-8E23636C610F)");
                ServerInfoResponse response = CollectBasicServerInfo(server, config);

                serverInfoResponse.Add(response);
            }
        }

        private ServerInfoResponse CollectBasicServerInfo(SecServer server, CommonConfig config)
        {
            Guid serverId = server.Id;
            // Without live data every channel is reported broken. For example, a server with 3
            // channels gets total 3, broken 3 and all three names.
            List<SecChannel> channels = config.GetServerChannels(serverId);

            return new ServerInfoResponse
            {
                ChannelsInfo = new ChannelsInfo
                {
                    TotalChannelsCount = channels.Count,
                    BrokenChannelsCount = channels.Count,
                    BrokenChannelsName = channels.Select(channel => channel.Name).ToList()
                },
                ServerInfo = new ServerInfo
                {
                    ServerState = default(Gardalor.ServerStates),
                    ServerName = server.Name
                },
                ServerId = serverId
            };
        }
    }
}
