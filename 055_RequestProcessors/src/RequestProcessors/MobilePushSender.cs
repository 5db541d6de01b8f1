/*
 * Queues outgoing runnable messages and drains them on a background worker in batches handed to
 * the injected IMobilePushSender; subscription calls pass straight through to the injected
 * service. Enqueuing under the lock starts a worker whenever the flag says none is running. The
 * worker takes at most 15 messages per pass, sends them outside the lock, sleeps 100 ms, and
 * repeats until it finds the queue empty or the flag cleared. Construction starts the injected
 * monitor and configures the MobilePush log; Dispose clears the flag and disposes that monitor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.MobilePush;
using Gardalor.Util;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// this class represents the client for the mobile push service 
    /// </summary>
    class MobilePushSender : MobilePushService, IDisposable, IAnalyticsLifecycle
    {

        #region .ctors

        public MobilePushSender(IMobilePushSender sender, ConnectionMonitor periodicChecker, IMobilePushService pushService)
        {
            _sender = sender;
            _periodicChecker = periodicChecker;
            _pushService = pushService;
            _periodicChecker.Start();
            LoggerFactory.ConfigureLog("MobilePush", "%date   %m%n");
        }

        #endregion

        #region public methods

        public void SendMessage(MobilePushRunnableMessage message)
        {
            lock(_lock)
            {
                _outMessages.Enqueue(message);
                // The worker clears the flag under this same lock when it sees an empty queue, so
                // a message enqueued after that finds false and starts a new worker instead of
                // waiting in a queue nobody drains.
                if (!threadRunning)
                    RunWorker();
            }
        }

        public void SendMessage(List<MobilePushRunnableMessage> messages)
        {
            lock(_lock)
            {
                foreach (var message in messages)
                {
                    _outMessages.Enqueue(message);
                }
                if (!threadRunning)
                    RunWorker();
            }
        }

        public bool SubscribeDevice(MobilePushDeviceInfo device)
        {
            return _pushService.SubscribeDevice(device);
        }

        public bool UnsubscribeDevice(MobilePushDeviceInfo device)
        {
            return _pushService.UnsubscribeDevice(device);
        }

        public bool IsDeviceSubscribed(MobilePushDeviceInfo device)
        {
            return _pushService.IsDeviceSubscribed(device);
        }

        #endregion

        #region private methods

        private void RunWorker()
        {
            // Callers already hold _lock; Monitor locks are re-entrant, so taking it again here
            // does not block.
            lock(_lock)
            {
                threadRunning = true;
                ThreadWrapper.Run(ThreadMethod, "thread mobile push worker", ThreadUtils.ThreadMaxStackSize);
            }
        }

        private void ThreadMethod(ThreadArgs arguments)
        {
            // The worker holds the static lock only while it checks the flag and takes a batch;
            // the sends and the 100 ms pauses run outside it.
            while (arguments.IsNotCanceled)
            {
                try
                {
                    IEnumerable<MobilePushRunnableMessage> messages;
                    lock (_lock)
                    {
                        // Dispose sets this to false; the worker then stops at its next pass, and
                        // messages still queued stay unsent.
                        if (!threadRunning)
                            break;
                        if (_outMessages.Count == 0)
                        {
                            threadRunning = false;
                            break;
                        }
                        messages = GetNextMessages();
                    }
                    // The batch is already dequeued, so if this throws it is logged below and not
                    // retried.
                    _sender.SendPushMessages(messages);
                }
                catch(Exception e)
                {
                    LoggerFactory.GetLogger("MobilePush").Error(e, "exception while polling mobile push messages");
                }
                Thread.Sleep(100);
            }
        }

        private IEnumerable<MobilePushRunnableMessage> GetNextMessages()
        {
            var result = new List<MobilePushRunnableMessage>();
            // Calls Dequeue exactly MaxDevicesToSendMessagesToPerRequest times and keeps the
            // non-null results; e.g. with 20 queued, one pass takes 15 and the next pass the other
            // 5.
            for (int i = 0; i < MaxDevicesToSendMessagesToPerRequest; i++)
            {
                var message = _outMessages.Dequeue();
                if (message != null)
                    result.Add(message);
            }
            return result;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            lock (_lock)
            {
                threadRunning = false;
            }
            ((IDisposable)_periodicChecker).Dispose();
        }

        #endregion

        #region private fields

        private const int MaxDevicesToSendMessagesToPerRequest = 15;
        private readonly DataQueue<MobilePushRunnableMessage> _outMessages = new DataQueue<MobilePushRunnableMessage>(500, false, false);
        private bool threadRunning;
        private readonly IMobilePushSender _sender;
        private readonly ConnectionMonitor _periodicChecker;
        private readonly IMobilePushService _pushService;
        /// <summary>
        /// Static, so every instance shares this lock, while each instance has its own queue and
        /// flag.
        /// </summary>
        private static readonly Object _lock = new Object();

        #endregion
    }
}
