/*
 * Collects archive time intervals for a set of source ids from every archive server that holds
 * them and returns them as one sorted list. GetIntervalsAsync captures the current AuthInfo and
 * runs the collection on a long-running task. The collection maps each source id to archive keys
 * through the injected IServerInfoQuery and groups the sources by key. It then calls
 * GetIntervalsFromServer once per key, directly when there is one key and in parallel tasks
 * otherwise. Each call appends to one shared result list under a common lock, and the merged list
 * is copied and sorted at the end.
 */
extern alias rp055;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.ClientServer.ClientLib;
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ArchiveDateTimeIntervalsRequest = rp055::Gardalor.ClientServer.ArchiveDateTimeIntervalsRequest;

namespace App.Archiving
{
    public class ArchiveIntervalLoader : AppServices.IRemoteArchiveIntervalsReceiver, DeviceTypes.IArchiveServerLocator
    {
        /// <summary>
        /// Serves both lookups: archive keys per source id (GetCameras) and connection checks
        /// (TestConnection).
        /// </summary>
        private readonly IServerInfoQuery _eventSourceByIdProvider;

        public ArchiveIntervalLoader(IServerInfoQuery provider)
        {
            _eventSourceByIdProvider = provider;
        }

        public Task<List<ArchiveDateTimeInterval>> GetIntervalsAsync(List<Guid> sourceIds, DateTime startDateTimeUtc, DateTime endDateTimeUtc)
        {
            // AuthInfo is read here, before the task starts, and passed into the worker
            // explicitly. When it is null no task is created and an already completed empty list
            // is returned.
            var authInfo = AuthInfo.GetCurrent();
            if (authInfo == null)
                return Task.FromResult(new List<ArchiveDateTimeInterval>());

            // LongRunning asks the scheduler for a dedicated thread, since the work blocks on
            // network requests.
            return Task<List<ArchiveDateTimeInterval>>.Factory.StartNew(() => GetArchiveIntervalsAsync(sourceIds, startDateTimeUtc, endDateTimeUtc, authInfo),
                TaskCreationOptions.LongRunning);
        }

        private List<ArchiveDateTimeInterval> GetArchiveIntervalsAsync(List<Guid> sourceIds, DateTime startDateTimeUtc, DateTime endDateTimeUtc, AuthInfo authInfo)
        {
            try
            {
                var lockObj = new object();
                var result = new List<ArchiveDateTimeInterval>();

                // Key is the archive key, value is every requested source id found on it. A source
                // listed under several keys is added to each of their lists.
                var serversToSources = new Dictionary<ArchiveKey, List<Guid>>();

                foreach (var sourceId in sourceIds)
                {
                    var serverUrls = _eventSourceByIdProvider.GetCameras(sourceId, authInfo);
                    foreach (var serverUrl in serverUrls)
                    {
                        if (serversToSources.Any(t => t.Key.Equals(serverUrl)))
                        {
                            serversToSources.Single(t => t.Key.Equals(serverUrl)).Value.Add(sourceId);
                        }
                        else
                        {
                            serversToSources[serverUrl] = new List<Guid> {sourceId};
                        }
                    }
                }

                // Zero keys falls to the else branch, where WaitAll on an empty array returns at
                // once and the result stays empty.
                if (serversToSources.Count == 1)
                {
                    GetIntervalsFromServer(sourceIds, startDateTimeUtc, endDateTimeUtc, authInfo,
                        serversToSources.Keys.First(), lockObj, result);
                }
                else
                {
                    var serverTasks = new List<Task>();
                    //Get archive interval from each server
                    foreach (var serverUrl in serversToSources.Keys)
                    {
                        // The foreach variable is a fresh copy per iteration, so each task gets
                        // its own key and source list.
                        var task = new Task(() => GetIntervalsFromServer(serversToSources[serverUrl], startDateTimeUtc,
                            endDateTimeUtc, authInfo, serverUrl, lockObj, result), TaskCreationOptions.LongRunning);
                        task.Start();
                        serverTasks.Add(task);
                    }

                    // Waits at most 60000 ms (60 s). Intervals from servers that have not finished
                    // by then are left out of the list returned below.
                    Task.WaitAll(serverTasks.ToArray(), 60000);
                }

                // Tasks still running past the timeout may call AddRange on result; the lock keeps
                // the copy consistent with those late additions.
                lock (lockObj)
                {
                    var sortedIntervals = result.ToList();
                    // Sorts a copy with the interval type's default ordering, so later additions
                    // to result do not affect the returned list.
                    sortedIntervals.Sort();
                    return sortedIntervals;
                }
            }
            catch (Exception ex)
            {
                // Any failure in grouping or merging is shown as a warning and yields an empty
                // list instead of a faulted task.
                AppServices.ErrorLogger.ShowWarning(ex, "Error when receiving archive intervals");
                return new List<ArchiveDateTimeInterval>();
            }

        }

        private void GetIntervalsFromServer(List<Guid> sourceIds, DateTime startDateTimeUtc, DateTime endDateTimeUtc,
            AuthInfo authInfo, ArchiveKey archiveKey, object lockObj, List<ArchiveDateTimeInterval> result)
        {
            // Every exception is caught here, so one failing server neither faults its task nor
            // stops the intervals from other servers.
            try
            {
                var serverResult = _eventSourceByIdProvider.TestConnection(archiveKey.GetServerUrls(), authInfo)
                    ? new List<ArchiveDateTimeInterval>()
                    : RequestIntervals(sourceIds, startDateTimeUtc, endDateTimeUtc, archiveKey.GetServerUrls(),
                        archiveKey.GetArchiveType(), authInfo);

                // Several server tasks append to the same list concurrently, so each AddRange
                // holds the shared lock.
                lock (lockObj)
                {
                    result.AddRange(serverResult);
                }
            }
            catch (ServerConnectionException)
            {
                // Connection errors are only logged as information; other errors are shown as
                // warnings.
                AppServices.ErrorLogger.LogInformation("Network error when receiving fragments.");
            }
            catch (OutOfMemoryException e)
            {
                AppServices.ErrorLogger.ShowWarning(e, "An error occurred when receiving fragments.");
            }
            catch (Exception e)
            {
                AppServices.ErrorLogger.ShowWarning(e, "An error occurred when receiving fragments.");
            }
        }

        private static List<ArchiveDateTimeInterval> RequestIntervals(List<Guid> sourceIds, DateTime startDateTimeUtc, DateTime endDateTimeUtc,
            ServerUrls serverUrl, ArchiveTypes archiveType, AuthInfo authInfo)
        {
            var tmRequest = new ArchiveDateTimeIntervalsRequest(serverUrl, sourceIds, startDateTimeUtc, endDateTimeUtc,
                archiveType, authInfo);
            // 30000 ms is the per-request timeout, half of the 60 s overall wait.
            tmRequest.TimeoutMs = 30000;

            // The using block disposes the connection whether the read succeeds or throws.
            using (var connection = new AppServices.ArchiveConnection(tmRequest))
            {
                // Reads one object from the connection. A null or any non-list object falls
                // through to the empty list below.
                var list = connection.GetNextObject() as List<ArchiveDateTimeInterval>;
                if (list != null)
                    return list.ToList();
            }

            return new List<ArchiveDateTimeInterval>();
        }

    }
}
