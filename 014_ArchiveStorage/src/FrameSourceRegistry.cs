/*
 * Holds the Firebird database managers and finds each one by instance name. It fans stop, flush,
 * failure-clear and file-change requests out to them. Each registered manager's failure callback
 * feeds a one-shot "stopped" event: only the first failure after the last StopAll invokes the
 * handlers. StopAll re-arms that event and calls Start on every manager. Handlers are kept in a
 * multicast delegate that is updated without locks. The stopped flag is guarded by its own lock
 * object, while GetSaveResult locks on the instance.
 */
using System.Linq;

namespace ArchiveStorage
{
    internal class FrameSourceRegistry
    {
        private readonly object stoppedLock = new object();
        private readonly System.Collections.Generic.List<FirebirdDbManager> providers = new System.Collections.Generic.List<FirebirdDbManager>();
        private bool stoppedRaised;
        private CompletionCallback stoppedHandlers;

        /// <summary>
        /// Lock-free add: if another thread changes the handler list between the read and the swap,
        /// CompareExchange returns that newer value and the loop combines again.
        /// </summary>
        public void AddStopped(CompletionCallback handler)
        {
            CompletionCallback current = stoppedHandlers;
            CompletionCallback expected;
            do
            {
                expected = current;
                CompletionCallback combined = (CompletionCallback)System.Delegate.Combine(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref stoppedHandlers, combined, expected);
            }
            while (current != expected);
        }

        /// <summary>
        /// Same compare-and-swap retry loop as AddStopped, removing the handler instead.
        /// </summary>
        public void RemoveStopped(CompletionCallback handler)
        {
            CompletionCallback current = stoppedHandlers;
            CompletionCallback expected;
            do
            {
                expected = current;
                CompletionCallback combined = (CompletionCallback)System.Delegate.Remove(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref stoppedHandlers, combined, expected);
            }
            while (current != expected);
        }

        /// <summary>
        /// Not locked, so registration should finish before other threads use the list. The failure
        /// subscription is what drives the stopped event.
        /// </summary>
        public void Register(FirebirdDbManager manager)
        {
            providers.Add(manager);
            manager.FailureHandler += new CompletionCallback(OnProviderFailure);
        }

        public FirebirdDbManager GetByFrequency(Gardalor.RealTimeFrameProviding.EventGenerationFrequency frequency)
        {
            // Any frequency not matched here, including unknown values, falls back to FDB0. No
            // frequency maps to FDBU.
            return frequency switch
            {
                Gardalor.RealTimeFrameProviding.EventGenerationFrequency.High => FindFdb2(),
                Gardalor.RealTimeFrameProviding.EventGenerationFrequency.Middle => FindFdb1(),
                Gardalor.RealTimeFrameProviding.EventGenerationFrequency.MotionFragments => FindFdbMf(),
                _ => FindFdb0(),
            };
        }

        /// <summary>
        /// SingleOrDefault returns null when no manager has the name and throws if two share it.
        /// </summary>
        public FirebirdDbManager FindFdb2() => providers.SingleOrDefault((FirebirdDbManager x) => x.InstanceName == "FDB2");

        public FirebirdDbManager FindFdb1() => providers.SingleOrDefault((FirebirdDbManager x) => x.InstanceName == "FDB1");

        public FirebirdDbManager FindFdb0() => providers.SingleOrDefault((FirebirdDbManager x) => x.InstanceName == "FDB0");

        public FirebirdDbManager FindFdbU() => providers.SingleOrDefault((FirebirdDbManager x) => x.InstanceName == "FDBU");

        public FirebirdDbManager FindFdbMf() => providers.SingleOrDefault((FirebirdDbManager x) => x.InstanceName == "FDBMF");

        /// <summary>
        /// Returns a copy, so callers cannot change the registered list.
        /// </summary>
        public System.Collections.Generic.List<FirebirdDbManager> GetAllProviders() => providers.ToList();

        /// <summary>
        /// Checks in priority order. Any null entry gives null. Any true SaveResult gives true,
        /// then any expired idle timeout gives true. After that, any false value of either gives
        /// false, and otherwise the result is null. An empty registry gives null. Example:
        /// SaveResult false on one manager and IdleTimeoutExpired true on another gives true.
        /// </summary>
        public bool? GetSaveResult()
        {
            bool? result;
            lock (this)
            {
                if (providers.Any((FirebirdDbManager x) => x == null))
                {
                    result = null;
                }
                else
                {
                    if (providers.Any((FirebirdDbManager x) => x.SaveResult == true))
                    {
                        return true;
                    }
                    if (providers.Any((FirebirdDbManager x) => x.IdleTimeoutExpired == true))
                    {
                        return true;
                    }
                    if (providers.Any((FirebirdDbManager x) => x.SaveResult == false))
                    {
                        return false;
                    }
                    if (providers.Any((FirebirdDbManager x) => x.IdleTimeoutExpired == false))
                    {
                        return false;
                    }
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Resetting the flag first lets the next provider failure raise the stopped event again.
        /// </summary>
        public void StopAll()
        {
            lock (stoppedLock)
            {
                stoppedRaised = false;
            }
            foreach (FirebirdDbManager item in providers)
            {
                item.Start();
            }
        }

        public void PrepareAll()
        {
            foreach (FirebirdDbManager item in providers)
            {
                item.RequestStop();
            }
        }

        /// <summary>
        /// Requests every stop before waiting, so the managers wind down together. The
        /// non-short-circuit &amp; runs every wait even after one fails, so the worst case is five
        /// times the timeout. All five names must be registered, or a lookup returns null and the
        /// call throws.
        /// </summary>
        public bool TryWaitAll(int timeout)
        {
            FindFdb0().RequestStop();
            FindFdb1().RequestStop();
            FindFdb2().RequestStop();
            FindFdbU().RequestStop();
            FindFdbMf().RequestStop();
            return FindFdb0().WaitForStop(timeout) & FindFdb1().WaitForStop(timeout)
                                                   & FindFdb2().WaitForStop(timeout) & FindFdbU().WaitForStop(timeout)
                                                   & FindFdbMf().WaitForStop(timeout);
        }

        public bool WaitAllReady()
        {
            System.Threading.ManualResetEvent manualResetEvent = FindFdb0().RequestFlush();
            System.Threading.ManualResetEvent manualResetEvent2 = FindFdb1().RequestFlush();
            System.Threading.ManualResetEvent manualResetEvent3 = FindFdb2().RequestFlush();
            System.Threading.ManualResetEvent manualResetEvent4 = FindFdbU().RequestFlush();
            System.Threading.ManualResetEvent manualResetEvent5 = FindFdbMf().RequestFlush();
            // Each flush wait allows up to 30 seconds. The & operator runs all five waits, so the
            // call can block for up to 150 seconds.
            if (manualResetEvent.WaitOne(30000) & manualResetEvent2.WaitOne(30000) & manualResetEvent3.WaitOne(30000) & manualResetEvent4.WaitOne(30000) & manualResetEvent5.WaitOne(30000))
            {
                return true;
            }
            return false;
        }

        public bool BroadcastFileChange(string fileName, System.Guid fileId, bool removed)
        {
            // Queues the notification on every manager and always returns true.
            foreach (FirebirdDbManager x in providers)
            {
                x.EnqueueCommand(new FileNotificationArgs(fileName, fileId));
            }
            return true;
        }

        public void ClearAllFailureStates()
        {
            foreach (FirebirdDbManager item in providers)
            {
                item.ClearFailureState();
            }
        }

        private void OnStopped()
        {
            stoppedHandlers?.Invoke();
        }

        /// <summary>
        /// Handlers run while stoppedLock is held, so a handler that calls StopAll on this thread
        /// re-enters the lock without blocking.
        /// </summary>
        private void OnProviderFailure()
        {
            lock (stoppedLock)
            {
                if (!stoppedRaised)
                {
                    stoppedRaised = true;
                    OnStopped();
                }
            }
        }
    }
}
