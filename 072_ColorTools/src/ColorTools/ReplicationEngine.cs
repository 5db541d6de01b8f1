/*
 * Runs a background worker that repeatedly copies a set of named repositories from the second
 * frame source into the first. ReplicationEngine's loop waits on a manual-reset event for up to 60
 * seconds, then builds a RepositoryReplicator for one pass and raises the completed or failed
 * handlers. RepositoryReplicator visits repositories in ascending Order() and runs a
 * RecordSynchronizer for each, stopping at the first failure. RecordSynchronizer compares counts
 * and timestamps, works out key differences, deletes local records missing remotely, then copies
 * recently changed remote records in batches of 50. All of them share one ConnectionPair, which
 * reconnects the two sources by pausing and resuming them before each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Util;

namespace ColorTools
{
    /// <summary>
    /// Holds the two frame sources for one pass and reconnects them on demand; RecordSynchronizer
    /// opens its remote store on the second source and its local store on the first.
    /// </summary>
    internal class ConnectionPair : IDisposable
    {
        public ConnectionPair(IFrameSource first, IFrameSource second)
        {
            firstConnection = first;
            secondConnection = second;
        }

        public IFrameSource FirstConnection()
        {
            return firstConnection;
        }

        public IFrameSource SecondConnection()
        {
            return secondConnection;
        }

        /// <summary>
        /// Reports connected only while both sources report running; a single stopped source makes
        /// this false.
        /// </summary>
        public bool IsConnected()
        {
            return FirstConnection().IsRunning() && SecondConnection().IsRunning();
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Both sources are paused before they
        /// are disposed.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            PauseAll();
            FirstConnection().Dispose();
            SecondConnection().Dispose();
        }

        /// <summary>
        /// Returns at once when both sources already run; otherwise it retries until success,
        /// timeout or cancellation.
        /// </summary>
        public bool WaitForConnection(int timeout, CancellationToken cancellationToken)
        {
            if (IsConnected())
                return true;
            return WaitUntilConnected(cancellationToken, timeout);
        }
 
        /// <summary>
        /// Each attempt runs TryReconnect, then sleeps 2000 ms. With the 30000 ms timeout used by
        /// RecordSynchronizer, that gives about 15 attempts plus the time each reconnect takes. If
        /// cancellation is already requested, no attempt is made and the result is false.
        /// </summary>
        private bool WaitUntilConnected(CancellationToken cancellationToken, int timeout)
        {
            var flag = false;
            var utcNow = DateTime.UtcNow;
            while (!cancellationToken.IsCancellationRequested)
            {
                flag = TryReconnect();
                // The timeout is checked only after an attempt, so at least one attempt runs even
                // when the timeout is zero.
                if (flag || IsTimedOut(timeout, utcNow))
                    break;
                ThreadUtils.SleepSmart(2000);
            }
            return flag;
        }

        /// <summary>
        /// Restarts only the sources that are not running, second before first. Each is paused
        /// before Resume so the restart begins from a stopped state. A failed Resume ends the
        /// attempt at once, so the first source is not touched when the second cannot resume.
        /// </summary>
        private bool TryReconnect()
        {
            if (!SecondConnection().IsRunning())
            {
                SecondConnection().Pause();
                if (!SecondConnection().Resume())
                    return false;
            }

            if (!FirstConnection().IsRunning())
            {
                FirstConnection().Pause();
                if (!FirstConnection().Resume())
                    return false;
            }

            // Both sources are checked again because one may have stopped while the other was
            // being restarted.
            return SecondConnection().IsRunning() && FirstConnection().IsRunning();
        }

        /// <summary>
        /// Only pauses the sources and leaves them usable, so a later TryReconnect can resume them.
        /// </summary>
        public void PauseAll()
        {
            SecondConnection().Pause();
            FirstConnection().Pause();
        }

        private bool IsTimedOut(int timeout, DateTime startTime)
        {
            var timeSpan = DateTime.UtcNow - startTime;
            // Duration makes the difference positive, so a system clock moved backwards still
            // counts as elapsed time rather than giving a negative span that never times out.
            timeSpan = timeSpan.Duration();
            return timeSpan.TotalMilliseconds > timeout;
        }

        private readonly IFrameSource secondConnection;

        private readonly IFrameSource firstConnection;

        private bool disposed;
    }

    /// <summary>
    /// Runs one replication pass over every repository the store provider lists, sharing one
    /// ConnectionPair across all of them.
    /// </summary>
    internal class RepositoryReplicator : IDisposable
    {
        public RepositoryReplicator(IStoreProvider provider, IFrameSource first, IFrameSource second,
            SerializationMarkers.ILogger log)
        {
            storeProvider = provider;
            logger = log;
            connections = new ConnectionPair(first, second);
        }

        /// <summary>
        /// Disposing only pauses the connections and does not dispose the sources, because
        /// ReplicationEngine passes the same sources to the replicator built for each later pass.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            connections.PauseAll();
        }

        /// <summary>
        /// Returns false only when a repository's synchronizer fails. When cancellation is seen
        /// between repositories, the loop stops and still returns true. Cancellation during a
        /// repository's steps makes Replicate return false, so that case is reported as a failure.
        /// </summary>
        public bool ReplicateAll(CancellationToken cancellationToken)
        {
            // OrderBy is a stable sort, so repositories with equal Order() values keep the order
            // GetItems returned them in.
            var source = storeProvider.GetItems().OrderBy(repositoryOrder => repositoryOrder.Order());
            var flag = false;
            foreach (var enterprisePublicObject in source)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                logger.LogInfo("[" + enterprisePublicObject.Name() + "]: --- Start replication ---");
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();
                var name = enterprisePublicObject.Name();
                // A new synchronizer is built for each repository, so key lists, counts and
                // timestamps never carry over between repositories.
                var synchronizer = new RecordSynchronizer(name, storeProvider, connections, logger);
                if (!synchronizer.Replicate(cancellationToken))
                {
                    logger.LogError("[" + name +
                                    "]: --- Error while replicating. Time spent (Sec): " +
                                    string.Format("{0} ---", stopwatch.Elapsed.TotalSeconds));
                    flag = true;
                    break;
                }

                logger.LogInfo("[" + name +
                               "]: --- Success replicated. Time spent (Sec): " +
                               string.Format("{0} ---", stopwatch.Elapsed.TotalSeconds));
            }
            return !flag;
        }

        private readonly IStoreProvider storeProvider;

        private readonly SerializationMarkers.ILogger logger;

        private readonly ConnectionPair connections;
        private bool disposed;
    }

    /// <summary>
    /// Owns the worker thread and the wake-up event, and turns each pass result into a completed or
    /// failed notification for the subscribed handlers.
    /// </summary>
    public sealed class ReplicationEngine : ISignalSource
    {
        public ReplicationEngine(IStoreProvider provider, IFrameSource first, IFrameSource second,
            SerializationMarkers.ILogger log, Guid id)
        {
            storeProvider = provider;
            firstSource = first;
            secondSource = second;
            logger = log;
            engineId = id;
        }

        /// <summary>
        /// Lock-free subscribe: the delegate is read, combined with the handler, and swapped in
        /// only if no other thread changed the field meanwhile; otherwise the loop retries with the
        /// newer value.
        /// </summary>
        public void AddCompletedHandler(Action handler)
        {
            Action action = completed;
            Action action2;
            do
            {
                action2 = action;
                var value = (Action)Delegate.Combine(action2, handler);
                action = Interlocked.CompareExchange(ref completed, value, action2);
            } while (action != action2);
        }

        /// <summary>
        /// Same compare-exchange loop as subscribing, using Delegate.Remove, which drops the last
        /// matching occurrence and leaves null when the list becomes empty.
        /// </summary>
        public void RemoveCompletedHandler(Action handler)
        {
            Action action = completed;
            Action action2;
            do
            {
                action2 = action;
                var value = (Action)Delegate.Remove(action2, handler);
                action = Interlocked.CompareExchange(ref completed, value, action2);
            } while (action != action2);
        }

        public void AddFailedHandler(Action handler)
        {
            Action action = failed;
            Action action2;
            do
            {
                action2 = action;
                var value = (Action)Delegate.Combine(action2, handler);
                action = Interlocked.CompareExchange(ref failed, value, action2);
            } while (action != action2);
        }

        public void RemoveFailedHandler(Action handler)
        {
            Action action = failed;
            Action action2;
            do
            {
                action2 = action;
                var value = (Action)Delegate.Remove(action2, handler);
                action = Interlocked.CompareExchange(ref failed, value, action2);
            } while (action != action2);
        }

        /// <summary>
        /// Any previous worker is interrupted and stopped before the new one starts, so calling
        /// Start twice leaves one loop running. Errors are logged and not rethrown.
        /// </summary>
        public void Start()
        {
            try
            {
                // The {0:D} format writes the engine id as hyphenated hex digits, which makes each
                // engine's thread name distinct.
                var name = string.Format("Plugin Replication ({0:D})", engineId);
                workerThread?.InterruptAndStop();
                workerThread = ThreadWrapper.Run(ReplicationLoop, name);
            }
            catch (Exception e)
            {
                logger.LogException(e, "Critical error while start replication {F98D53E6-B918-4FDB-A12E-1E745A8B9A98}");
            }
        }

        /// <summary>
        /// Sets the wake-up event so the loop starts a pass now instead of waiting out the rest of
        /// its 60 second timeout.
        /// </summary>
        public void Stop()
        {
            logger.LogInfo("=== Start Force Replication ===");
            replicationSignal.Set();
        }

        /// <summary>
        /// The event is set after the interrupt so a loop blocked in WaitOne wakes up and reaches
        /// its cancellation check. The join waits at most 1000 ms before the reference is cleared,
        /// so a pass that is still running may outlive this call.
        /// </summary>
        public void Reset()
        {
            try
            {
                logger.LogInfo("=== Stop Replication Engine ===");
                workerThread.InterruptAndStop();
                replicationSignal.Set();
                workerThread.TryJoin(1000);
                workerThread = null;
            }
            catch (Exception e)
            {
                logger.LogException(e, "Error while stop  replication. {B34836F3-223D-4803-8CA5-5B419CA4E9BB}");
            }
        }

        /// <summary>
        /// Because the event starts set, the first pass runs immediately. After that, a pass runs
        /// when the event is set or every 60 seconds, counted from the end of the previous pass.
        /// </summary>
        private void ReplicationLoop(ThreadArgs args)
        {
            try
            {
                logger.LogInfo("=== Start Replication Engine ===");
                var cancellationToken = args.CancellationToken;
                while (!cancellationToken.IsCancellationRequested)
                {
                    replicationSignal.WaitOne(60000);
                    // Checked right after waking so that a wake caused by Reset ends the loop
                    // without starting a pass.
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    // The event is reset after waking and before the pass. A Set that arrives
                    // during the pass therefore stays set, and the next pass starts as soon as
                    // this one ends.
                    replicationSignal.Reset();
                    var stopwatch = System.Diagnostics.Stopwatch.StartNew();
                    logger.LogInfo("=== Start Replication Loop ===");
                    // A new replicator is built for each pass and disposed at its end; the shared
                    // sources are only paused and reconnect on the next pass.
                    using (var replicator = new RepositoryReplicator(storeProvider, firstSource, secondSource,
                               logger))
                    {
                        if (!replicator.ReplicateAll(cancellationToken))
                        {
                            OnFailed();
                            // A failed pass skips the completion handler and the end-of-loop log.
                            // The using block still disposes the replicator and pauses its connections.
                            continue;
                        }

                        OnCompleted();
                    }

                    logger.LogInfo("=== End Replication Loop. Time spent (Sec): " +
                                   string.Format("{0} ===", stopwatch.Elapsed.TotalSeconds));
                }
            }
            catch (Exception e)
            {
                // An exception that escapes a pass ends the loop for good, and neither the
                // completed nor the failed handler is raised for that pass.
                logger.LogException(e, "Error in main engine loop. Stop Replicating. {DC74F9FB-8AC5-45D5-8896-8FB77ADA1E2B}");
            }
        }

        /// <summary>
        /// The delegate is copied to a local first, so a handler removed on another thread between
        /// the null check and the call cannot cause a null invocation.
        /// </summary>
        private void OnCompleted()
        {
            logger.LogInfo("=== Replication Completed ===");
            var action = completed;
            action?.Invoke();
        }

        private void OnFailed()
        {
            logger.LogInfo("=== Replication Failed ===");
            var action = failed;
            action?.Invoke();
        }

        private readonly SerializationMarkers.ILogger logger;

        private readonly Guid engineId;

        private Action completed;

        private readonly IFrameSource firstSource;

        private Action failed;

        private readonly IStoreProvider storeProvider;

        private ThreadWrapper workerThread;

        /// <summary>
        /// Constructed in the signaled state so the worker runs its first pass without waiting.
        /// </summary>
        private readonly ManualResetEvent replicationSignal = new ManualResetEvent(true);

        private readonly IFrameSource secondSource;
    }

    public class ReplicationPlaceholder
    {
    }

    /// <summary>
    /// Brings one repository in the first source into line with the same repository in the second
    /// source. Its steps share the counts, timestamps and key lists kept in the fields below.
    /// </summary>
    internal class RecordSynchronizer
    {
        public RecordSynchronizer(string name, IStoreProvider storeProvider, ConnectionPair pair,
            SerializationMarkers.ILogger log)
        {
            repositoryName = name;
            logger = log;
            remoteStore = storeProvider.OpenStore(name, pair.SecondConnection());
            localStore = storeProvider.OpenStore(name, pair.FirstConnection());
            connections = pair;
        }

        /// <summary>
        /// The order matters. Repository info must be read before the desync check. Key differences
        /// must be collected before deletion. Deletion refreshes localTimestamp, which CopyRecords
        /// then uses as its starting point. A repository whose counts and timestamps already match
        /// skips every later step.
        /// </summary>
        public bool Replicate(CancellationToken cancellationToken)
        {
            if (!UpdateRepositoriesInfo(cancellationToken))
                return false;
            if (!IsDesynchronized())
                return true;
            if (!UpdatePrimaryKeys(cancellationToken))
                return false;
            if (!DeleteRecords(cancellationToken))
                return false;
            return ReplicateRecords(cancellationToken);
        }

        /// <summary>
        /// Counts are compared before timestamps, so only the first mismatch found is logged.
        /// </summary>
        private bool IsDesynchronized()
        {
            if (remoteCount != localCount)
            {
                logger.LogInfo("[" + repositoryName +
                               "]: Desync detected: Records counts aren't equals.");
                return true;
            }

            if (localTimestamp != remoteTimestamp)
            {
                logger.LogInfo("[" + repositoryName + "]: Desync detected: Timestamps aren't equals.");
                return true;
            }

            logger.LogInfo("[" + repositoryName + "]: End replication: Records counts and timestamps are equals.");
            return false;
        }

        /// <summary>
        /// Each step method follows the same retry pattern: wait up to 30000 ms for both sources,
        /// then do the work. An exception while both sources still run is logged and ends the step
        /// with false. An exception while a source is down loops back to reconnect and retry. A
        /// failed wait or cancellation also returns false.
        /// </summary>
        private bool UpdateRepositoriesInfo(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                var flag = connections.WaitForConnection(30000, cancellationToken);
                if (flag)
                {
                    try
                    {
                        remoteTimestamp = remoteStore.LastUpdated();
                        localTimestamp = localStore.LastUpdated();
                        remoteCount = remoteStore.GetRecordsCount();
                        localCount = localStore.GetRecordsCount();
                        logger.LogInfo("[" + repositoryName + "]: Success update repositories infos:" +
                                       Environment.NewLine +
                                       string.Format("Max Remote Timestamp: {0}, Max Local Timestamp: {1}",
                                           remoteTimestamp, localTimestamp) + Environment.NewLine +
                                       string.Format("Remote Records Count: {0}, Local Records Count: {1}",
                                           remoteCount, localCount));
                        return true;
                    }
                    catch (Exception e)
                    {
                        // When a source is no longer running, the exception is treated as a
                        // dropped connection, and the step repeats after reconnecting instead of
                        // failing.
                        if (connections.IsConnected())
                        {
                            var message = string.Format("[{0}]: Error while collect repositories info (450D414A-D774-46C5-A30A-6DBCB91A2DAD)", repositoryName);
                            logger.LogException(e, message);
                            break;
                        }
                    }
                }
                else
                {
                    logger.LogError("[" + repositoryName +
                                    "]: Could not connect to db for repositories info (44C27688-066A-4C0F-A8AA-4412E7E7C672)");
                    break;
                }
            }
            return false;
        }

        private bool UpdatePrimaryKeys(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (connections.WaitForConnection(30000, cancellationToken))
                {
                    try
                    {
                        CollectKeyChanges();
                        return true;
                    }
                    catch (Exception e)
                    {
                        if (connections.IsConnected())
                        {
                            var message = string.Format("[{0}]: Error while update primary keys (B775EEDB-8C99-4C77-B8E2-15BA670A7655)", repositoryName);
                            logger.LogException(e, message);
                            break;
                        }
                    }
                }
                else
                {
                    logger.LogError("[" + repositoryName +
                                    "]: Could not connect to db for primary keys (08C30769-FEA5-4D5A-AAD5-49FB7BB88CBB)");
                    break;
                }
            }
            return false;
        }

        private bool DeleteRecords(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (connections.WaitForConnection(30000, cancellationToken))
                {
                    try
                    {
                        // With no keys to delete, the step succeeds without touching the local
                        // store or localTimestamp.
                        if (!deletedKeys.Any())
                            return true;
                        localStore.DeleteRecords(deletedKeys);
                        // The key list is cleared only after a successful delete, so a retry after
                        // a dropped connection deletes the same keys again.
                        deletedKeys.Clear();
                        localTimestamp = localStore.LastUpdated();
                        logger.LogInfo(string.Format("[{0}]: Success delete records. New Max Local Timestamp: {1}",
                            repositoryName, localTimestamp));
                        return true;
                    }
                    catch (Exception e)
                    {
                        if (connections.IsConnected())
                        {
                            var message = string.Format("[{0}]: Error while delete records (443408E2-4629-4BFA-8D00-E6F63D8101B8)", repositoryName);
                            logger.LogException(e, message);
                            break;
                        }
                    }
                }
                else
                {
                    logger.LogError("[" + repositoryName +
                                    "]: Could not connect to db for delete records (75FF41B4-7C02-40FE-B8E0-139C5CCDFC89)");
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Same reconnect-and-retry pattern as the other steps. A retry runs CopyRecords from the
        /// start, recomputing its start time and count.
        /// </summary>
        public bool ReplicateRecords(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                if (connections.WaitForConnection(30000, cancellationToken))
                {
                    try
                    {
                        CopyRecords(cancellationToken);
                        return true;
                    }
                    catch (Exception e)
                    {
                        if (connections.IsConnected())
                        {
                            var message = string.Format("[{0}]: Error while replicate records (9DC905D3-BB62-48CE-9042-17573828D13F)",
                                repositoryName);
                            logger.LogException(e, message);
                            break;
                        }
                    }
                }
                else
                {
                    logger.LogError("[" + repositoryName +
                                    "]: Could not connect to db for replicate records (F14B3552-D3EF-4B61-91F1-62F1643EA3E6)");
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Both lists are cleared first, so a retry after a dropped connection does not add keys
        /// twice.
        /// </summary>
        private void CollectKeyChanges()
        {
            deletedKeys.Clear();
            addedKeys.Clear();
            var list = remoteStore.ReadRecords().ToList();
            var list2 = localStore.ReadRecords().ToList();
            // Except uses the keys' Equals and GetHashCode and also drops duplicates. Example:
            // local {A, B, C} and remote {B, C, D} give deleted {A} and added {D}.
            var list3 = list2.Except(list).ToList();
            var list4 = list.Except(list2).ToList();
            deletedKeys.AddRange(list3);
            addedKeys.AddRange(list4);
            logger.LogInfo("[" + repositoryName + "]: Success updated primary keys changes:" + Environment.NewLine +
                           string.Format("Remote Deleted Keys count: {0}, ", deletedKeys.Count) +
                           Environment.NewLine + string.Format("Remote Added Keys Count: {0}",
                               addedKeys.Count));
        }

        /// <summary>
        /// Copies every remote record changed since shortly before the latest local change,
        /// fetching pages of 50 by offset. The total is counted once at the start, so remote
        /// records added during the copy are left for a later pass.
        /// </summary>
        private void CopyRecords(CancellationToken cancellationToken)
        {
            var dateTime = localTimestamp;
            // The start time is moved back 300000 ms (five minutes). For example, a local
            // timestamp of 12:00:00 gives 11:55:00. MinValue means the local repository has no
            // timestamp yet and is used as is, because subtracting from it would throw.
            if (dateTime != DateTime.MinValue)
                dateTime -= TimeSpan.FromMilliseconds(300000.0);
            var num = remoteStore.CountSince(dateTime);
            var i = 0;
            logger.LogInfo("[" + repositoryName + "]: Start copy data. " +
                           string.Format("StartTime: {0}, records count for copy: {1}", dateTime, num));
            while (i < num)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                var list = remoteStore.QueryRecords(dateTime, i, 50).ToList();
                // An empty page ends the copy even when fewer than num records were counted, so a
                // shrinking remote set cannot loop forever.
                if (!list.Any())
                    break;
                var list2 = new List<ITimestampSource>();
                var list3 = new List<ITimestampSource>();
                // Records whose GetTimestamp value is in addedKeys are passed to SaveRecords, and
                // all others to UpdateRecords.
                foreach (var record in list)
                {
                    if (!addedKeys.Contains(record.GetTimestamp()))
                        list2.Add(record);
                    else
                        list3.Add(record);
                }
                // Cancellation is checked again before writing, so a page fetched after
                // cancellation is not written.
                if (cancellationToken.IsCancellationRequested)
                    break;
                localStore.UpdateRecords(list2);
                // The offset grows by the number of records written. For example, num 120 gives
                // pages at offsets 0, 50 and 100, and the last page of 20 brings i to 120, which
                // ends the loop.
                i += list2.Count();
                localStore.SaveRecords(list3);
                i += list3.Count();
                logger.LogDebug(string.Format("[{0}]: Replication Progress: {1}/{2}", repositoryName, i, num));
            }
            logger.LogInfo("[" + repositoryName + "]: Success replicate records:" + Environment.NewLine +
                           string.Format("Total Replicated Count: {0}", i));
        }

        private readonly SerializationMarkers.ILogger logger;

        /// <summary>
        /// Filled by CollectKeyChanges. deletedKeys holds keys found locally but not remotely;
        /// addedKeys holds keys found remotely but not locally.
        /// </summary>
        private readonly List<IEntityKey> deletedKeys = new List<IEntityKey>();
        private readonly List<IEntityKey> addedKeys = new List<IEntityKey>();

        private readonly IRecordStore localStore;

        private readonly string repositoryName;

        private readonly ConnectionPair connections;

        /// <summary>
        /// Read by UpdateRepositoriesInfo, refreshed after deletion, and used by CopyRecords as the
        /// base of its start time.
        /// </summary>
        private DateTime localTimestamp;

        private DateTime remoteTimestamp;

        private int remoteCount;

        private int localCount;

        private readonly IRecordStore remoteStore;
    }

    /// <summary>
    /// Pairs a repository name with the sort value RepositoryReplicator uses to order its pass.
    /// </summary>
    public class RepositoryInfo
    {
        public RepositoryInfo(string name, int order)
        {
            repositoryName = name;
            repositoryOrder = order;
        }

        public string Name()
        {
            return repositoryName;
        }

        public int Order()
        {
            return repositoryOrder;
        }

       private readonly string repositoryName;

        private readonly int repositoryOrder;
    }

    /// <summary>
    /// Key compared by both Guids, used by the set differences that decide which records are
    /// deleted or treated as added.
    /// </summary>
    public class RecordKey : IEntityKey, IEquatable<IEntityKey>
    {
        public RecordKey(Guid primaryId, Guid secondaryId)
        {
            PrimaryId = primaryId;
            SecondaryId = secondaryId;
        }

        /// <summary>
        /// Only another RecordKey can be equal, so another IEntityKey type with the same ids
        /// compares unequal, and null gives false.
        /// </summary>
        public bool Equals(IEntityKey key)
        {
            return key is RecordKey other && PrimaryId.Equals(other.PrimaryId) &&
                   SecondaryId.Equals(other.SecondaryId);
        }

        /// <summary>
        /// An object that is not an IEntityKey becomes null through the as cast and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as IEntityKey);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes keeps equal keys at equal hashes; keys with their two ids
            // swapped also collide, but Equals still tells them apart.
            return PrimaryId.GetHashCode() ^ SecondaryId.GetHashCode();
        }

        public readonly Guid PrimaryId;

        public readonly Guid SecondaryId;
    }
}
