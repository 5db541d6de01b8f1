/*
 * Finds special events in the archives of every server that holds a queried channel, then merges
 * the answers into one result. FindSpecialEvents picks the servers from the config's channel
 * bindings. QueryServers starts one task per server through the task aggregator, waits for all of
 * them, merges the results they left in a concurrent bag, and finally applies the query's text
 * filters. Each server is asked about its main archive, and also about its reserved archive when
 * the archive connection's cached server info lists that type. Failures are reported and skipped
 * at the call, server and archive levels, so the result can be partial instead of an exception
 * reaching the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Util;
using MessengerBotCommon;
using SmartAssistantHandlers;
using ServerCore;

// ReSharper disable once CheckNamespace
namespace SmartAssistantHandlers
{
    internal class SpecialEventsFinder
    {
        private readonly ArchiveConnection archiveConnection;

        /// <summary>
        /// One merger combines results both within a single server's archives and across servers.
        /// </summary>
        private readonly IArchiveResultMerger resultMerger = new ArchiveResultMerger();

        /// <summary>
        /// This aggregator is shared by all calls on the instance; QueryServers clears it after
        /// every wait.
        /// </summary>
        private readonly TaskAggregator taskAggregator = new TaskAggregator();

        public SpecialEventsFinder(ArchiveConnection connection)
        {
            archiveConnection = connection;
        }

        public FindSpecialEventsResult FindSpecialEvents(CommonConfig config, EventAttachments.ArchiveQuery query)
        {
            var servers = GetServersForChannels(config, query);
            return QueryServers(query, servers);
        }

        private FindSpecialEventsResult QueryServers(EventAttachments.ArchiveQuery query,
            List<SecServer> servers)
        {
            var result = new FindSpecialEventsResult();

            // If either the channel selection or the event description selection is Nothing, no
            // server is contacted, and only the text filters run on an empty result.
            if (query.ChannelIds.Nothing || query.EventDescriptionIds.Nothing)
            {
                return resultMerger.ApplyTextFilters(result, query);
            }

            // Tasks add their results concurrently, so the collection must be a concurrent bag.
            var results = new ConcurrentBag<FindSpecialEventsResult>();

            try
            {
                // Each server gets its own task, created with an empty task name.
                foreach (var server in servers)
                {
                    var currentServer = server;

                    // Start task
                    taskAggregator.StartNew(string.Empty, () => QueryServerSafe(query, currentServer, results));
                }

                //Wait
                taskAggregator.WaitAll(-1);
                // Finish & Clear
                taskAggregator.Clear();

                // Results are merged in the bag's enumeration order, which has no fixed relation
                // to the server order.
                foreach (var serverResult in results)
                {
                    result = resultMerger.Merge(result, serverResult);
                }
            }
            catch (Exception ex)
            {
                // An exception while waiting or merging skips the remaining merges, but text
                // filters still run on what was merged so far.
                ErrorReporter.ExmRWlpQOA(ex, "Error during send request to other server");
            }

            return resultMerger.ApplyTextFilters(result, query);
        }

        /// <summary>
        /// Catches failures per server so that one bad server cannot stop the others; a failed
        /// server adds nothing to the bag.
        /// </summary>
        private void QueryServerSafe(EventAttachments.ArchiveQuery query, SecServer server,
            ConcurrentBag<FindSpecialEventsResult> results)
        {
            try
            {
                var serverResult = QueryServer(query, server);
                results.Add(serverResult);
            }
            catch (Exception ex)
            {
                ErrorReporter.ExmRWlpQOA(ex,
                    $"Error during send request to other server - serverId: {server.Id}");
            }
        }

        private FindSpecialEventsResult QueryServer(EventAttachments.ArchiveQuery query, SecServer server)
        {
            // The protocol here comes from the selector, not the fixed TCP used elsewhere, and the
            // call runs under the current caller's credentials.
            var protocol = NetworkProtocolSelector.GetNetworkProtocol();

            var serverUrls = server.GetServerUrls(protocol);

            var currentAuthInfo = AuthInfo.GetCurrent();

            var optionsList = new List<FindSpecialEventsOptions>();

            // The main archive is always searched; the reserved archive is added only when the
            // server reports support for it.
            var archiveOptions = CreateOptions(query, ArchiveTypes.Main);

            optionsList.Add(archiveOptions);

            // If the server's archive info is not cached, or does not list Reserved, only the main
            // archive is searched.
            if (SupportsArchiveType(archiveConnection, ArchiveTypes.Reserved, server.Id))
            {
                var exportOptions = CreateOptions(query, ArchiveTypes.Reserved);

                optionsList.Add(exportOptions);
            }

            var workResult = new FindSpecialEventsResult();

            foreach (var options in optionsList)
            {
                var request = new SpecialEventsRequest { ServerUrls = serverUrls, AuthInfo = currentAuthInfo, Options = options };
                try
                {
                    // Reads a single object from each executor. A null, or any object that is not
                    // a FindSpecialEventsResult, is skipped without an error.
                    using (var executor = new ServerRequestExecutor(request))
                    {
                        if (!(executor.GetNextObject() is FindSpecialEventsResult serverResult))
                        {
                            continue;
                        }

                        workResult = resultMerger.Merge(workResult, serverResult);
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one archive type is reported, and the other type's result is
                    // still kept.
                    ErrorReporter.ExmRWlpQOA(ex,
                        $"Error during send request to other server - serverId: {server.Id}");
                }
            }

            return workResult;
        }

        private static FindSpecialEventsOptions CreateOptions(EventAttachments.ArchiveQuery query,
            ArchiveTypes archiveType)
        {
            // Passes 0 in place of the query's start position and StartPosition + PassCount after
            // it. For example, StartPosition 20 and PassCount 10 give 0 and 30, so each server is
            // asked for everything up to the end of the requested window rather than only that
            // window.
            return new FindSpecialEventsOptions(query.ChannelIds, query.SourceIds, query.EventDescriptionIds,
                query.LeftPoint, query.RightPoint, query.Direction, 0, query.StartPosition + query.PassCount,
                query.Timeout, archiveType, query.CompareType, query.TextFilter, query.FrameCounterComparing);
        }

        private List<SecServer> GetServersForChannels(CommonConfig config,
            EventAttachments.ArchiveQuery query)
        {
            // Keeps the bindings of selected channels and collects their server ids. Distinct asks
            // a server only once, even when it holds several selected channels.
            var serverIds = config.ChannelsBindings
                .Where(x => EventAttachments.SelectionHelper.IsSelected<Guid>(query.ChannelIds, x.Key))
                .Select(x => x.Value.ServerId).Distinct().ToList();

            // Ids that have no matching entry in config.Servers are dropped without notice.
            return config.Servers.Where(s => serverIds.Contains(s.Id)).ToList();
        }

        private static bool SupportsArchiveType(ArchiveConnection connection, ArchiveTypes archiveType, Guid serverId)
        {
            ArchiveServerInfo archiveServerInfo;
            // A server missing from the archive connection's info cache counts as not supporting
            // the type.
            if (!connection.GetServerInfoCache().TryGetValue(serverId, out archiveServerInfo))
            {
                return false;
            }

            if (archiveServerInfo == null)
            {
                return false;
            }

            // A null list of available archive types also means the type is not supported.
            return archiveServerInfo.AvailableArchiveTypes != null
                   && archiveServerInfo.AvailableArchiveTypes.Contains(archiveType);
        }
    }
}
