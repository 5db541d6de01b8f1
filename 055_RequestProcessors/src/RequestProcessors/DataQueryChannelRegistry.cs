/*
 * Keeps a registry of running data-worker frame processors keyed by query id, all of which write
 * into one shared result queue. TryQueryChannel creates, registers and starts a processor, and
 * FilterChannelIds removes, resets and disposes processors by id. ReadQueryResultAsync drains the
 * shared queue and drops results whose ChannelId is no longer a registry key. Dispose disposes
 * every processor under a lock and empties the registry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Gardalor;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.ClientServer.RawProcessors.Queues;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    internal class DataQueryChannelRegistry : IDataQuerySession, IAnalyticsLifecycle, IDisposable
    {
        private readonly object _locker = new object();
        private readonly ConcurrentDictionary<Guid, DataWorkerFramesProcessor> _queues = new ConcurrentDictionary<Guid, DataWorkerFramesProcessor>();

        private readonly AsyncRawHttpDataWorkerResultQueue _worksResultQueueToDetectInvalidAuth =
            new AsyncRawHttpDataWorkerResultQueue(5, false, false);

        /// <inheritdoc />
        public int GetRecordCount() => _queues.Count;

        /// <inheritdoc />
        public void Dispose()
        {
            lock (_locker)
            {
                foreach (DataWorkerFramesProcessor dataQueue in _queues.Values)
                {
                    dataQueue.Dispose();
                }

                _queues.Clear();
            }
        }

        /// <inheritdoc />
        public bool TryQueryChannel(DataQueryChannelParams queryParams, AuthInfo authInfo, ConnectionLoadMonitor operationCounterManager)
        {
            DataWorkerFramesProcessor queue = new DataWorkerFramesProcessor(authInfo, queryParams, 5,
                _worksResultQueueToDetectInvalidAuth, operationCounterManager);

            // TryAdd fails when the QueryId is already registered; the existing processor is kept
            // and the new one is disposed without ever being started.
            if (!_queues.TryAdd(queryParams.QueryId, queue))
            {
                queue.Dispose();
                return false;
            }
            // Start runs only after a successful insert, so a rejected duplicate never runs.
            queue.Start();

            return true;
        }

        /// <inheritdoc />
        public List<Guid> FilterChannelIds(List<Guid> queryIds)
        {
            var toRelease = new List<DataWorkerFramesProcessor>(queryIds.Count);
            var removed = new List<Guid>(queryIds.Count);

            foreach (var queryId in queryIds)
            {
                // Ids that are not registered are skipped, and a repeated id is removed only once,
                // so the returned list holds only ids that were actually removed.
                if (_queues.TryRemove(queryId, out var queue))
                {
                    toRelease.Add(queue);
                    removed.Add(queryId);
                }
            }

            // Processors are reset and disposed only after all removals, so none of them is still
            // reachable through the registry while it is released.
            foreach (var queue in toRelease)
            {
                queue.Reset();
                queue.Dispose();
            }

            return removed;
        }

        /// <inheritdoc />
        public IEnumerable<QueryConnectionInfo> GetChannelRecords(Guid connectionId)
        {
            // The query is lazy and reads the concurrent dictionary when it is enumerated, not
            // when this method is called; the processor's IsRunning value fills the record's third
            // field.
            return _queues
                .Where(x => x.Value.ChannelId == connectionId)
                .Select(x => new QueryConnectionInfo(x.Key, x.Value.ChannelId, x.Value.IsRunning));
        }
    
        /// <inheritdoc />
        public async Task<MediaFrame> ReadQueryResultAsync(
            CancellationToken cancellationToken)
        {
            while (true)
            {
                var workerResult = await _worksResultQueueToDetectInvalidAuth.DequeueAsync(cancellationToken);

                // A null result ends reading and is passed on as null.
                if (workerResult is null)
                    return null;

                // Results for channels that are not registered are discarded and the loop waits
                // for the next one.
                if (_queues.ContainsKey(workerResult.ChannelId))
                    return workerResult;
            }
        }
    }
}
