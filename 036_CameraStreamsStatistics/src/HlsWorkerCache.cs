/*
 * Keeps one HLS worker per session id in a process-wide concurrent dictionary. Create validates
 * its arguments and registers a new worker, and it throws if the id is already present. Get throws
 * when no worker exists for the id. The static constructor starts a repeating 5-second timer whose
 * handler removes and disposes each worker for which ExceedsRequestLimit(60) returns true.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Timers;

using SymeZo.Hls;

using Localization;
using Imaging;

namespace CameraStreamsStatistics
{
    internal static class HlsWorkerCache
    {
        private static readonly ConcurrentDictionary<Guid, HlsWorker> workers;

        private static readonly HlsLogger logger;

        public static void Create(IArchiveProvider archiveProvider, RtChannelsProvider channelsProvider, HlsParameters parameters, Guid sessionId)
        {
            if (parameters == null)
            {
                throw new HlsException("hlsWorkerParameters");
            }

            if (sessionId == Guid.Empty)
            {
                throw new HlsException("HlsSesionId");
            }

            var worker = new HlsWorker(archiveProvider, channelsProvider, parameters, sessionId);
            // The key is the worker's own SessionId, which Get and the cleanup handler also look
            // up by.
            if (workers.TryAdd(worker.SessionId, worker) == false)
            {
                throw new HlsException("HlsWorkersMap.TryAdd");
            }

            logger.Write("Hls Worker created for session {0}", sessionId);
        }

        public static HlsWorker Get(Guid sessionId)
        {
            if (workers.TryGetValue(sessionId, out var worker) == false)
            {
                throw new HlsException("Not found HLS Worker for session" + sessionId.ToString("N"));
            }

            return worker;
        }

        static HlsWorkerCache()
        {
            workers = new ConcurrentDictionary<Guid, HlsWorker>();
            logger = new HlsLogger();
            logger.SetPrefix("WorkersCache");
            var timer = new Timer(5000.0)
            {
                AutoReset = true
            };
            timer.Elapsed += OnCleanupTimerElapsed;
            timer.Start();
        }

        private static void OnCleanupTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // A snapshot list is iterated, so removals during the loop do not disturb
                // enumeration. A failed TryRemove means the entry is already gone and is skipped,
                // so a worker is disposed only by the call that removed it.
                foreach (var worker in workers.Values.ToList())
                {
                    if (worker.ExceedsRequestLimit(60) == false || workers.TryRemove(worker.SessionId, out var removed) == false)
                    {
                        continue;
                    }

                    var sessionId = removed.SessionId;
                    logger.Write("Dispose Hls Worker for session {0}", sessionId);
                    removed.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in the sweep is logged and the rest of that sweep is
                // abandoned; the auto-reset timer runs the next sweep after the interval.
                HlsLogger.LogException(ex, "Error in Hls Cache");
            }
        }
    }
}
