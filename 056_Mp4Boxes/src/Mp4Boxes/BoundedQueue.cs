/*
 * Keeps a bounded producer/consumer queue whose storage is left to subclasses, while this base
 * class handles locking, capacity trimming, counters and waking consumers. Writers call Write222,
 * which filters the item, stores it, can post a notification to a SynchronizationContext, trims
 * past capacity and signals dataAvailableEvent. Readers take items with Wait or WaitAll: they
 * poll, wait on the event for a timeout, or take the WaitHandle and wait on it themselves. All
 * shared state is guarded by dataSyncRoot. After Cancel, writes are ignored and Wait returns
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mp4Boxes
{
    /// <summary>
    /// Abstract Generic class for any type of objects which produces 
    /// instances of chosen type and put ot into queue
    /// </summary>
    /// <typeparam name="T">type of object to produce and put in queue</typeparam>
    public abstract partial class BoundedQueue<T> : IWriter<T>, IAsyncOperation<T>
    {
        protected int capacity;
        /// <summary>
        /// Length at or above which the default filter rejects new items; the shorter constructors
        /// set it to int.MaxValue.
        /// </summary>
        protected int queueLengthThreshold;
        protected readonly bool iDisableInNoRealtimeMode;
        private readonly bool disableCapacityThreshold;
        /// <summary>
        /// Target of the new-data notification set by PostToContext or SetNewDataContext; Write222
        /// posts only when both this and NEWDATA are non-null.
        /// </summary>
        private SynchronizationContext newDataContext;
        private SendOrPostCallback NEWDATA;
        /// <summary>
        /// When set, a notification is posted only if the queue holds exactly one item after
        /// Enqueue, meaning it was empty before.
        /// </summary>
        private bool fNotifyOnlyWhenEmpty;
        /// <summary>
        /// One-shot mode: after the first post, the context, the callback and this flag are all
        /// cleared.
        /// </summary>
        private bool fClearNewDataContext;
        /// <summary>
        /// When set, the enqueued item is passed as the callback state; otherwise the state is
        /// null.
        /// </summary>
        private bool fNewDataArg;
        /// <summary>
        /// Volatile because Reset, CanWrite and ApproxQueueLength read it without taking
        /// dataSyncRoot; once Cancel sets it, it is never cleared.
        /// </summary>
        private volatile bool isExiting;
        private string logKey;
        /// <summary>
        /// Set only when a trim reports that it dropped items; it stays set until
        /// ResetQueueLimitOverflow.
        /// </summary>
        private bool hasQueueLimitOverflow;
        /// <summary>
        /// These counters change only under dataSyncRoot, and their properties read them under it
        /// too.
        /// </summary>
        private int enqueuedCount;
        private int dequeuedCount;
        private int droppedCount;
        private bool isCancelled;
        public static int UdpInitRetry;
        /// <summary>
        /// Last UdpInitRetryMax value this instance reacted to, so the instance bumps UdpInitRetry
        /// at most once per increase of UdpInitRetryMax.
        /// </summary>
        private int lastUdpInitRetryMax;
        private bool udpInitRetryState;
        public static int UdpInitSuccessCount;
        private int lastUdpInitSuccessMax;

        /// <summary>
        /// Storage hooks for subclasses; the base calls each of them while holding dataSyncRoot,
        /// except GetCount when IsBelowThreshold is read from outside Write222.
        /// </summary>
        protected abstract void Clear();

        /// <summary>
        /// Returning true means items were removed; Write222 then raises the overflow flag and
        /// marks the log key.
        /// </summary>
        protected abstract bool TrimToLimit();

        protected abstract void Enqueue(T item);

        protected abstract int GetCount();

        protected abstract T Dequeue();

        protected abstract void Release();

        /// <summary>
        /// Capacity of the queue
        /// </summary>
        public int Capacity
        {
            get
            {
                return capacity;
            }

            set
            {
                // Lowering the capacity trims at once, but unlike Write222 this path leaves
                // droppedCount and the overflow flag untouched.
                lock (dataSyncRoot)
                {
                    capacity = value;

                    if (GetCount() > capacity)
                    {
                        TrimToLimit();
                    }
                }
            }
        }

        public bool IsBelowThreshold
        {
            get
            {
                // With the default threshold of int.MaxValue this becomes false only at
                // int.MaxValue items.
                return GetCount() < queueLengthThreshold;
            }
        }

        public string Status
        {
            get
            {
                return logKey;
            }

            set
            {
                // A new key is registered in the static logKeys map as false, and an overflow in
                // Write222 later sets it to true; queues that use the same name share one entry,
                // and null is never registered.
                logKey = value;

                if (logKey != null && !logKeys.ContainsKey(logKey))
                {
                    logKeys.Add(logKey, false);
                }
            }
        }

        public bool HasQueueLimitOverflow
        {
            get
            {
                return hasQueueLimitOverflow;
            }
        }

        public void ResetQueueLimitOverflow()
        {
            hasQueueLimitOverflow = false;
        }

        public int EnqueuedCount
        {
            get
            {
                lock (dataSyncRoot)
                {
                    return enqueuedCount;
                }
            }
        }

        public int DequeuedCount
        {
            get
            {
                lock (dataSyncRoot)
                {
                    return dequeuedCount;
                }
            }
        }

        public int DroppedCount
        {
            get
            {
                lock (dataSyncRoot)
                {
                    return droppedCount;
                }
            }
        }

        public void ResetCounters()
        {
            lock (dataSyncRoot)
            {
                enqueuedCount = 0;
                dequeuedCount = 0;
                droppedCount = 0;
            }
        }

        /// <summary>
        /// Initializes base producer queue class
        /// </summary>
        /// <param name="a">Queue capacity</param>
        /// <param name="b">Whether new data is notified only when the queue was empty</param>
        /// <param name="d">Value reported by IsFlushed</param>
        protected BoundedQueue(int a, bool b, bool d = false) : this(a, (string) null, b, d) { }

        /// <summary>
        /// The three-argument constructor forwards here with a null name, and this one forwards to
        /// the main constructor with int.MaxValue as threshold. By position, the first
        /// constructor's b ends up as IsOpen and its d as IsFlushed.
        /// </summary>
        protected BoundedQueue(int a, string b, bool d, bool f = false) : this(a, int.MaxValue, b, d, f) { }

        /// <summary>
        /// Protected so that subclasses can lock on the same object the base uses.
        /// </summary>
        protected object dataSyncRoot = new object();
        /// <summary>
        /// Set by each accepted write and reset by Reset or by any read that leaves the queue
        /// empty; Cancel closes it.
        /// </summary>
        private readonly ManualResetEvent dataAvailableEvent = new ManualResetEvent(false);

        /// <summary>
        /// Initializes the main one basic constructor of queued producers
        /// </summary>
        /// <param name="a">Queue capacity</param>
        /// <param name="b">Threshold queue capacity</param>
        /// <param name="d">The name of the producer for logging</param>
        /// <param name="f">Value reported by IsOpen</param>
        /// <param name="g">Value reported by IsFlushed</param>
        protected BoundedQueue(int a, int b, string d, bool f, bool g = false)
        {
            capacity= a;
            queueLengthThreshold = b;

            // Goes through the Status setter so that the name is registered in logKeys.
            Status = d;

            iDisableInNoRealtimeMode = f;
            disableCapacityThreshold = g;
        }

        /// <summary>
        /// Resets queue and makes it empty
        /// </summary>
        public void Reset()
        {
            // Skipped after Cancel, because the event is closed by then.
            if (!isExiting)
            {
                lock (dataSyncRoot)
                {
                    dataAvailableEvent.Reset();
                    Clear();
                }
            }
        }

        public bool IsCancelled
        {
            get
            {
                return isCancelled;
            }

            set
            {
                isCancelled = value;
            }
        }

        /// <summary>
        /// Zeroes the shared UdpInitRetry and raises UdpInitRetryMax, which lets each instance
        /// count one more drop into UdpInitRetry in Write222.
        /// </summary>
        public static void UdpInitFailed()
        {
            UdpInitRetry = 0;
            Interlocked.Increment(ref UdpInitRetryMax);
        }

        public bool httpRequestDebug
        {
            get
            {
                return udpInitRetryState;
            }

            set
            {
                udpInitRetryState = value;
            }
        }

        /// <summary>
        /// Same pattern as UdpInitFailed, applied to UdpInitSuccessCount for instances whose
        /// httpRequestDebug flag is set.
        /// </summary>
        public static void UdpInitSuccess()
        {
            UdpInitSuccessCount = 0;
            Interlocked.Increment(ref UdpInitSuccessMax);
        }

        /// <summary>
        /// Adds a frame to the queue
        /// </summary>
        /// <param name="a">Frame</param>
        public void Write222(T a)
        {
            // drop carries the result out of the lock, so the static counters are updated without
            // holding it.
            bool drop = false;
            lock (dataSyncRoot)
            {
                if (isExiting)
                {
                    return;
                }

                // Items the filter rejects are not stored, counted or signalled, but OnEnqueued
                // still runs for them.
                if (ProducerQueueLimitFilterFunc(a))
                {
                    Enqueue(a);
                    enqueuedCount++;
                    // Example: with fNotifyOnlyWhenEmpty set, a write into an empty queue posts
                    // once, and later writes post nothing until a reader drains the queue.
                    if (!fNotifyOnlyWhenEmpty || GetCount() == 1) // queue was empty
                    {
                        if (newDataContext != null && NEWDATA != null)
                        {
                            var arg = fNewDataArg ? (object) a : null;
                            newDataContext.Post(NEWDATA, arg); // notify about new data accessibility - start processing
                            if (fClearNewDataContext)
                            {
                                newDataContext = null;
                                NEWDATA = null;
                                fClearNewDataContext = false;
                            }
                        }
                    }

                    // Example: capacity 10 and a subclass that trims to 5. The 11th item makes the
                    // count 11, TrimToLimit cuts it to 5, the overflow flag is set and
                    // droppedCount grows by 6. The difference is added whatever TrimToLimit
                    // returns.
                    if (GetCount() > capacity)
                    {
                        int oldQueueSize = GetCount();

                        if (TrimToLimit())
                        {
                            hasQueueLimitOverflow = true;
                            drop = true;

                            if (logKey != null)
                            {
                                logKeys[logKey] = true;
                            }
                        }

                        droppedCount += oldQueueSize - GetCount();
                    }

                    // Signalled after the trim, so a woken reader sees the trimmed queue.
                    dataAvailableEvent.Set();
                }
            }

            if (drop)
            {
                // isCancelled is the IsCancelled property flag, not the exiting state that Cancel
                // sets. UdpInitRetryMax starts at 1 and lastUdpInitRetryMax at 0, so the first
                // drop is counted even before any UdpInitFailed call.
                if (isCancelled && lastUdpInitRetryMax < UdpInitRetryMax)
                {
                    Interlocked.Increment(ref UdpInitRetry);
                    lastUdpInitRetryMax = UdpInitRetryMax;
                }

                if (udpInitRetryState && lastUdpInitSuccessMax < UdpInitSuccessMax)
                {
                    Interlocked.Increment(ref UdpInitSuccessCount);
                    lastUdpInitSuccessMax = UdpInitSuccessMax;
                }
            }

            // Runs outside the lock for every write that got past the exiting check, whether or
            // not the filter accepted the item.
            OnEnqueued();
        }

        protected virtual void OnEnqueued()
        {
        }

        /// <summary>
        /// Override to decide per item; the default rejects items once the queue holds
        /// queueLengthThreshold items or more.
        /// </summary>
        protected virtual bool ProducerQueueLimitFilterFunc(T item)
        {
            return IsBelowThreshold;
        }

        public bool CanWrite
        {
            get
            {
                return !isExiting;
            }
        }

        /// <summary>
        /// Dequeue first element
        /// </summary>
        /// <returns>Dequed element</returns>
        public T Wait()
        {
            // A timeout of 0 makes WaitOne only test the event, so this returns default(T) at once
            // when the queue is empty.
            return Wait(0);
        }

        /// <summary>
        /// Tries once, waits up to timeout milliseconds on the event, then tries once more;
        /// default(T) means nothing was taken. Another reader may take the item between the wake-up
        /// and the second try.
        /// </summary>
        public T Wait(int timeout)
        {
            WaitHandle waitHandle;
            T value = Wait(out waitHandle);
            if (waitHandle != null && waitHandle.WaitOne(timeout))
            {
                value = Wait(out waitHandle);
            }

            return value;
        }

        /// <summary>
        /// A handle is returned only when the queue was empty, telling the caller to wait on it and
        /// retry. After Cancel this returns default(T) and no handle, so nobody waits on the closed
        /// event.
        /// </summary>
        public T Wait(out WaitHandle waitHandle)
        {
            T value;
            value = default(T);
            waitHandle = null;
            lock (dataSyncRoot)
            {
                if (isExiting)
                {
                    return value;
                }

                if (GetCount() > 0)
                {
                    value = Dequeue();
                    dequeuedCount++;
                }
                else
                {
                    waitHandle = dataAvailableEvent;
                }

                // Reset under the same lock as Write222's Set, so the event cannot stay cleared
                // while items remain.
                if (GetCount() == 0)
                {
                    dataAvailableEvent.Reset();
                }
            }

            return value;
        }

        public List<T> WaitAll()
        {
            return WaitAll(0);
        }

        public List<T> WaitAll(int timeout)
        {
            WaitHandle waitHandle;
            List<T> values = WaitAll(out waitHandle);
            if (waitHandle != null && waitHandle.WaitOne(timeout))
            {
                values = WaitAll(out waitHandle);
            }

            return values;
        }

        /// <summary>
        /// Drains every queued item in one locked pass; on an empty queue it returns null, not an
        /// empty list, together with the handle.
        /// </summary>
        public List<T> WaitAll(out WaitHandle waitHandle)
        {
            List<T> values = null;
            waitHandle = null;
            lock (dataSyncRoot)
            {
                if (GetCount() > 0)
                {
                    values = new List<T>();
                }
                else
                {
                    waitHandle = dataAvailableEvent;
                }

                while (GetCount() > 0)
                {
                    values.Add(Dequeue());
                    dequeuedCount++;
                }

                if (GetCount() == 0)
                {
                    dataAvailableEvent.Reset();
                }
            }

            return values;
        }

        public WaitHandle GetWaitHandle()
        {
            return dataAvailableEvent;
        }

        /// <summary>
        /// Sets the context, the callback and the empty-only flag, and leaves the one-shot and
        /// item-argument flags as they were.
        /// </summary>
        public void PostToContext(SynchronizationContext a, SendOrPostCallback b, bool d)
        {
            lock (dataSyncRoot)
            {
                newDataContext = a;
                NEWDATA = b;
                fNotifyOnlyWhenEmpty = d;
            }
        }

        public void SetNewDataContext(SynchronizationContext a, SendOrPostCallback b, bool d, bool f, bool g)
        {
            lock (dataSyncRoot)
            {
                newDataContext = a;
                NEWDATA = b;
                fNotifyOnlyWhenEmpty = d;
                fClearNewDataContext = f;
                fNewDataArg = g;
            }
        }

        public bool IsCompleted
        {
            get
            {
                lock (dataSyncRoot)
                {
                    return GetCount() > 0;
                }
            }
        }

        /// <summary>
        /// Gets approx queue length - fast version
        /// </summary>
        public int ApproxQueueLength
        {
            get
            {
                if (isExiting)
                {
                    return 0;
                }

                lock (dataSyncRoot)
                {
                    return GetCount();
                }
            }
        }

        public int MaxQueueLength
        {
            get
            {
                return capacity;
            }
        }

        /// <summary>
        /// Determines whether the queue length is greater than half the capacity
        /// </summary>
        public bool IsHalfFull
        {
            get
            {
                // Example: capacity 10 gives true from 6 items; capacity 7 gives true from 4,
                // because the comparison is against 3.5.
                return ApproxQueueLength > 0.5 * capacity;
            }
        }

        /// <summary>
        /// isExiting is set first, so writers and readers that take the lock afterwards return
        /// before touching the closed event; clearing NEWDATA stops any further posts. An exception
        /// from Release is logged and swallowed.
        /// </summary>
        public void Cancel()
        {
            lock (dataSyncRoot)
            {
                isExiting = true;

                NEWDATA = null; // not to notify any more after node will be switched of

                dataAvailableEvent.Close();

                try
                {
                    Release();
                }
                catch (Exception z)
                {
                    LogHelper.LogError(z, "");
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                return iDisableInNoRealtimeMode;
            }
        }

        public bool IsFlushed
        {
            get
            {
                return disableCapacityThreshold;
            }
        }

        /// <summary>
        /// Shared by every instance, keyed by name.
        /// </summary>
        static public Dictionary<string, bool> logKeys = new Dictionary<string, bool>();
        /// <summary>
        /// Both start at 1 while each instance's last-seen values start at 0; see Write222.
        /// </summary>
        private static int UdpInitRetryMax = 1;
        private static int UdpInitSuccessMax = 1;
    }
}
