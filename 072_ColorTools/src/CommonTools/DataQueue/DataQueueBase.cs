/*
 * Implements a bounded, lock-protected queue whose storage is supplied by abstract members called
 * under SyncObj. Enqueue filters and stores each item, may post a notification to a
 * SynchronizationContext, trims on overflow and signals a manual-reset event. Consumers poll
 * Dequeue or DequeueAll, or wait on the returned handle and retry. Overflows set a per-queue flag,
 * a per-group static flag and, once per session, static client/server and analyser counters. After
 * Dispose the checked operations return early or give default values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ColorTools;

namespace CommonTools.DataQueue
{
    public abstract class DataQueueBase<T>: IWorkQueue<T>, IDataQueue<T>
    {
        /// <summary>
        /// Lock for every read and write of items and counters; all abstract storage members are
        /// called while it is held.
        /// </summary>
        protected Object SyncObj = new Object();

        /// <summary>
        /// Notification target set by SetNotifyData. Enqueue posts to it, and clears it after one
        /// post when _notifyOnlyOnce is set.
        /// </summary>
        private SynchronizationContext _notifyContext;
        private SendOrPostCallback _notifyHandler;
        private Boolean _notifyOnlyWhenEmpty;
        private Boolean _notifyOnlyOnce;
        private Boolean _notifyWithData;

        /// <summary>
        /// Enqueue trims the queue back to this many items through _Shrink right after adding one.
        /// </summary>
        protected Int32 MaxItemsSize;
        /// <summary>
        /// Once the count reaches this value the default filter rejects new items; the shorter
        /// constructors pass Int32.MaxValue.
        /// </summary>
        protected Int32 DenyToEnqueueSize;
        protected readonly Boolean NeedFullDecode;

        /// <summary>
        /// Volatile so that Clear and Count can read it without taking the lock.
        /// </summary>
        private volatile Boolean _isDisposed;

        /// <summary>
        /// Manual-reset event, set by each stored item and reset when a dequeue leaves the queue
        /// empty, so it stays signaled while items remain.
        /// </summary>
        private readonly ManualResetEvent _wh = new ManualResetEvent(false);

        public Int32 MaxSize
        {
            get => MaxItemsSize;
            // Lowering the limit shrinks at once, but unlike Enqueue it neither sets the overload
            // flags nor adds to the shrink counter.
            set
            {
                lock (SyncObj)
                {
                    MaxItemsSize = value;
                    if (_Count > MaxItemsSize)
                    {
                        _Shrink();
                    }
                }
            }
        }

        /// <summary>
        /// Read without SyncObj; Enqueue reaches it through _FilterAllows while already holding the
        /// lock.
        /// </summary>
        public Boolean CanEnqueue => _Count < DenyToEnqueueSize;

        private String _groupName;
        public String GroupName
        {
            get => _groupName;
            // A non-null name is added to GroupOverloadFlags as false if not yet present; an
            // existing flag is kept.
            set
            {
                _groupName = value;
                if (_groupName != null)
                {
                    lock (GroupOverloadFlags)
                    {
                        if (!GroupOverloadFlags.ContainsKey(_groupName))
                        {
                            GroupOverloadFlags.Add(_groupName, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static in a generic class, so each closed type DataQueueBase&lt;T&gt; has its own
        /// dictionary, and queues with the same item type and group name share one entry. In this
        /// class entries are only added as false or set to true on overflow.
        /// </summary>
        public static Dictionary<String, Boolean> GroupOverloadFlags = new Dictionary<String, Boolean>();

        private Boolean _overload;
        public Boolean Overload => _overload;

        /// <summary>
        /// Only way to reset the flag that Enqueue sets when it had to drop items.
        /// </summary>
        public void ClearOverloadFlag() => _overload = false;

        private Int32 _enqueuedCnt;
        public Int32 EnqueuedCnt { get { lock (SyncObj) { return _enqueuedCnt; } } }

        private Int32 _dequeuedCnt;
        public Int32 DequeuedCnt { get { lock (SyncObj) { return _dequeuedCnt; } } }

        private Int32 _shrinkedCnt;
        public Int32 ShrinkedCnt { get { lock (SyncObj) { return _shrinkedCnt; } } }

        /// <summary>
        /// Resets all three counters together under the lock.
        /// </summary>
        public void ClearCounters()
        {
            lock (SyncObj)
            {
                _enqueuedCnt = 0;
                _dequeuedCnt = 0;
                _shrinkedCnt = 0;
            }
        }

        protected DataQueueBase(Int32 maxItemsSize, Boolean needFullDecode, Boolean isVisualizatorQueue = false)
            : this(maxItemsSize, null, needFullDecode, isVisualizatorQueue) { }

        protected DataQueueBase(Int32 maxItemsSize, String groupName, Boolean needFullDecode, Boolean isVisualizatorQueue = false)
            : this(maxItemsSize, Int32.MaxValue, groupName, needFullDecode, isVisualizatorQueue) { }

        protected DataQueueBase(Int32 maxItemsSize, Int32 denyToEnqueueSize, String groupName, Boolean needFullDecode, Boolean isVisualizatorQueue = false)
        {
            MaxItemsSize = maxItemsSize;
            DenyToEnqueueSize = denyToEnqueueSize;
            // Assigned through the property so the group is registered in GroupOverloadFlags.
            GroupName = groupName;
            NeedFullDecode = needFullDecode;
        }

        /// <summary>
        /// The wait handle is left as it is; if it was set, the next dequeue finds no items and
        /// resets it.
        /// </summary>
        public void Clear()
        {
            if (_isDisposed) return;

            lock (SyncObj)
            {
                _Clear();
            }
        }

        /// <summary>
        /// Признак того, что очередь используется для связи с клиентом/сервером
        /// </summary>
        private Boolean _isClientServerQueue;
        public Boolean IsClientServerQueue
        {
            set => _isClientServerQueue = value;
            get => _isClientServerQueue;
        }
        

        /// <summary>
        /// Количество переполнений для очередей для связи с клиентом/сервером
        /// </summary>
        public static Int32 ClientServerOverloadCounter = 0;
        
        
        /// <summary>
        /// Сбрасывает счётчик переполнения очередей на классом связи
        /// Также вызываем для того, чтобы очереди на новом
        /// подключении начали с ним работать
        /// </summary>
        public static void ClearClientServerOverloadCounter()
        {
            // Starts a new session, so each client/server queue may add one more overflow to the
            // shared counter.
            ClientServerOverloadCounter = 0;
            
            Interlocked.Increment(ref clientServerOverloadCounterSession);
        }

        /// <summary>
        /// Проверочный счётчик для предотвращения инкрементирования в одной сессии
        /// Ограничения типа переменной в параметризованном классе не поддерживаются
        /// по этой причине нельзя указать static Int32 sync в качестве ограничения некоторого
        /// класса T. В выражении typeof(T).GetField(..) нельзя указать имя переменной с префиксом
        /// static. По этой причине проверочный счётчик вынесен в отдельную static переменную. Также
        /// отдельная static переменная для счётчика необходимая для Interlocked.Increment(..)
        /// </summary>
        private static Int32 clientServerOverloadCounterSession = 1;
        /// <summary>
        /// То же самое для AnalyserOverloadCounter;
        /// </summary>
        private static Int32 analyserOverloadCounterSession = 1;
        
        /// <summary>
        /// Session in which this queue last counted an overflow. It starts at 0, below the initial
        /// session 1, so a queue's first overflow is counted.
        /// </summary>
        private Int32 clientServerOverloadCounterIncrementedSession = 0;

        /// <summary>
        /// Признак того, что очередь используется для взаимодействия с аналитикой ниток
        /// (напр. что тип очереди DataItem)
        /// </summary>
        private Boolean _isAnalyserQueue;
        /// <summary>
        /// Marks the queue for the analyser overflow counter, which is counted per session like the
        /// client/server one.
        /// </summary>
        public Boolean IsAnalyserQueue
        {
            set => _isAnalyserQueue = value;
            get => _isAnalyserQueue;
        }
        
        /// <summary>
        /// Количество переполнений для очередей для связи с аналитиком ниток
        /// </summary>
        public static Int32 AnalyserOverloadCounter = 0;
        
        /// <summary>
        /// Сбрасывает счётчик переполнения очередей для связи с аналитиком ниток 
        /// (вызываем для того, чтобы очереди с новым подключением 
        /// начали с ним работать) 
        /// </summary>
        public static void ClearAnalyserOverloadCounter()
        {
            // Same session reset as ClearClientServerOverloadCounter, for the analyser counter.
            AnalyserOverloadCounter = 0;
            
            Interlocked.Increment(ref analyserOverloadCounterSession);
        }
        
        private Int32 analyserOverloadCounterIncrementedSession = 0;

        /// <summary>
        /// Order under the lock: disposed check, filter, _TryEnqueue, counter, notification, shrink
        /// on overflow, then signal. The static overflow counters are updated after the lock is
        /// released.
        /// </summary>
        public void Enqueue(T data)
        {
            Boolean doGroupShrink = false;
            lock (SyncObj)
            {
                if (_isDisposed) return;

                if (_FilterAllows(data))
                {
                    // not enqueued for some reason
                    if (!_TryEnqueue(data)) return;

                    _enqueuedCnt++;

                    // With onlyWhenEmpty set, a notification is posted only when this item made
                    // the count 1, that is when the queue was empty before.
                    if (!_notifyOnlyWhenEmpty || _Count == 1)
                    {
                        if (_notifyContext != null && _notifyHandler != null)
                        {
                            Object obj = _notifyWithData ? (Object)data : null;
                            // Post is asynchronous, so the handler runs later on the context's
                            // thread, outside this lock, with the item or null.
                            _notifyContext.Post(_notifyHandler, obj);

                            // One-shot mode clears the target after the first post; SetNotifyData
                            // must be called again for further notifications.
                            if (_notifyOnlyOnce)
                            {
                                _notifyContext = null;
                                _notifyHandler = null;
                                _notifyOnlyOnce = false;
                            }
                        }
                    }
                    // E.g. MaxItemsSize 3 with a fourth item: DataQueue's _Shrink drops the
                    // oldest, _overload and any group flag turn true, and ShrinkedCnt grows by 4 -
                    // 3 = 1.
                    if (_Count > MaxItemsSize)
                    {
                        Int32 before = _Count;
                        if (_Shrink())
                        {
                            _overload = true;
                            doGroupShrink = true;
                            if (_groupName != null)
                            {
                                lock (GroupOverloadFlags)
                                {
                                    GroupOverloadFlags[_groupName] = true;
                                }
                            }
                        }
                        _shrinkedCnt += before - _Count;
                    }

                    _wh.Set();
                }
            }

            if (doGroupShrink)
            {
                // Counts at most one overflow per queue per session. In session 1 the first
                // overflow raises the counter and records 1; later ones see 1 < 1 as false until a
                // Clear call opens session 2.
                if (_isClientServerQueue && clientServerOverloadCounterIncrementedSession < clientServerOverloadCounterSession)
                { 
                    Interlocked.Increment(ref ClientServerOverloadCounter);
                    clientServerOverloadCounterIncrementedSession = clientServerOverloadCounterSession;
                }
                
                if (_isAnalyserQueue && analyserOverloadCounterIncrementedSession < analyserOverloadCounterSession)
                { 
                    Interlocked.Increment(ref AnalyserOverloadCounter);
                    analyserOverloadCounterIncrementedSession = analyserOverloadCounterSession;
                }
            }

            // Also runs when the filter rejected the item, but not after the disposed or
            // _TryEnqueue-false early returns.
            AfterEnqueue();
        }

        protected virtual void AfterEnqueue()
        {
        }


        protected abstract void _Clear();
        protected abstract Boolean _Shrink();
        /// <summary>
        /// The default filter drops the item silently, without counting it, once the count has
        /// reached DenyToEnqueueSize.
        /// </summary>
        protected virtual Boolean _FilterAllows(T data)
        {
            return CanEnqueue;
        }


        /// <summary>
        /// Метод TryEnqueue добавляет объект в очередь, если не выполняются условия прerывания
        /// добавления объекта (для простых очередей это только проверки отсутствия перполнения
        /// или очередь еще не отсоздана).
        /// Этот метод использует метод  _TryEnqueue, который должен быть определен для каждого
        /// класса очереди (возможно пустым).
        /// </summary>
        protected abstract Boolean _TryEnqueue(T data);


        public Boolean IsDisposed => _isDisposed;

        public T Dequeue()
        {
            // A zero timeout makes WaitOne only test the handle, so this never blocks.
            return Dequeue(0);
        }

        /// <summary>
        /// Tries once, waits outside the lock if the queue is empty, then tries once more; if
        /// another consumer took the item first, default(T) is returned.
        /// </summary>
        public T Dequeue(Int32 millisecondTimeout)
        {
            T result = Dequeue(out WaitHandle wh);
            if (wh != null)
            {
                if (wh.WaitOne(millisecondTimeout))
                {
                    result = Dequeue(out wh);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns default(T) both when disposed and when empty; only the empty case hands out the
        /// wait handle.
        /// </summary>
        public T Dequeue(out WaitHandle waitHandle)
        {
            T result = default;
            waitHandle = null;

            lock (SyncObj)
            {
                if (_isDisposed)
                {
                    return result;
                }

                if (_Count > 0)
                {
                    result = _Dequeue();
                    _dequeuedCnt++;
                }
                else
                {
                    waitHandle = _wh;
                }
                // Resetting once the last item is gone makes later waiters block until the next
                // Enqueue.
                if (_Count == 0)
                    _wh.Reset();
            }

            return result;
        }

        public List<T> DequeueAll()
        {
            return DequeueAll(0);
        }

        /// <summary>
        /// Same wait-and-retry pattern as Dequeue(Int32), but returns the whole content at once.
        /// </summary>
        public List<T> DequeueAll(Int32 millisecondTimeout)
        {
            List<T> result = DequeueAll(out WaitHandle wh);
            if (wh != null)
            {
                if (wh.WaitOne(millisecondTimeout))
                {
                    result = DequeueAll(out wh);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing was queued, and sets the wait handle.
        /// After dispose it returns null with no handle, like Dequeue.
        /// </summary>
        public List<T> DequeueAll(out WaitHandle waitHandle)
        {
            List<T> data = null;
            waitHandle = null;

            lock (SyncObj)
            {
                if (_isDisposed)
                {
                    return data;
                }

                if (_Count > 0)
                    data = new List<T>();
                else
                    waitHandle = _wh;

                // Drains everything while holding the lock, so no Enqueue can interleave with this
                // batch.
                while (_Count > 0)
                {
                    data.Add(_Dequeue());
                    _dequeuedCnt++;
                }

                if (_Count == 0)
                    _wh.Reset();
            }

            return data;
        }

        /// <summary>
        /// The same event that the dequeue methods hand out; Dispose closes it.
        /// </summary>
        public WaitHandle GetWaitHandle()
        {
            return _wh;
        }

        /// <summary>
        /// Leaves the onlyOnce and withData settings as they were, false unless set by the
        /// five-argument overload.
        /// </summary>
        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback handler, Boolean onlyWhenEmpty)
        {
            lock (SyncObj)
            {
                _notifyContext = context;
                _notifyHandler = handler;
                _notifyOnlyWhenEmpty = onlyWhenEmpty;
            }
        }

        public void SetNotifyData(SynchronizationContext context, SendOrPostCallback handler, Boolean onlyWhenEmpty, Boolean onlyOnce, Boolean withData)
        {
            lock (SyncObj)
            {
                _notifyContext = context;
                _notifyHandler = handler;
                _notifyOnlyWhenEmpty = onlyWhenEmpty;
                _notifyOnlyOnce = onlyOnce;
                _notifyWithData = withData;
            }
        }

        public Boolean HasData
        {
            get
            {
                lock (SyncObj)
                {
                    return _Count > 0;
                }
            }
        }

        protected abstract Int32 _Count { get;}
        /// <summary>
        /// Returns 0 after dispose without taking the lock.
        /// </summary>
        public Int32 Count
        {
            get
            {
                if (_isDisposed)
                    return 0;

                lock (SyncObj)
                {
                    return _Count;
                }

            }
        }

        /// <summary>
        /// Reports the shrink limit, not DenyToEnqueueSize.
        /// </summary>
        public Int32 Capacity => MaxItemsSize;

        /// <summary>
        /// E.g. with MaxItemsSize 10 this is true from 6 items on.
        /// </summary>
        public Boolean IsFilledMoreThanHalf => Count > (0.5 * MaxItemsSize);



        /// <summary>
        /// The disposed flag is set first under the lock, so operations that take the lock
        /// afterwards return early. The event is then closed, and exceptions from _Dispose are
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            lock (SyncObj)
            {
                _isDisposed = true;

                _notifyHandler = null;

                _wh.Close();

                try
                {
                    _Dispose();

                }
                catch (Exception)
                {
                }

            }

        }

        protected abstract T _Dequeue();
        protected abstract void _Dispose();
    }
}
