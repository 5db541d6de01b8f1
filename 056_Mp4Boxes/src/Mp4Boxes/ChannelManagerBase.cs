/*
 * Shares one background worker among the channels of a device. Callers ask for a channel by index,
 * and the connect and disconnect work runs on the worker thread through a request queue. The first
 * GetOrConnectChannel call starts processing, and later callers wait for initialization, then
 * reuse a listed channel or queue a Connect and block on it. ReleaseChannel queues a Disconnect;
 * when the last channel is removed, StopProcessing calls OnStop and resets state, so the next
 * request starts everything again.
 */
using Gardalor.IpDevices.Registration;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.CameraService;
using Basic.Device.MultiChanneling;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mp4Boxes
{
    public abstract class ChannelManagerBase
    {
        /// <summary>
        /// Taken from the caller that started processing; the parameters of later callers reach
        /// only their own ChannelConfig.
        /// </summary>
        protected ConnectionParameters ConnectionParams;
        protected SubStreamParameters SubStreamParams;
        /// <summary>
        /// Holds only channels whose ConnectChannel has completed on the worker, and is cleared on
        /// each start.
        /// </summary>
        protected List<ChannelConfig> channels;
        /// <summary>
        /// initializedEvent is set once the worker runs and is reset on stop. stoppedEvent is unset
        /// while a stop is in progress, so a restart waits for it, and it starts signalled.
        /// </summary>
        private readonly ManualResetEvent initializedEvent;
        private readonly ManualResetEvent stoppedEvent;
        private bool isStarted;
        private ThreadWorker worker;
        protected object syncRoot = new object();
        private readonly QueueBuffer<ChannelRequest> requestQueue = new QueueBuffer<ChannelRequest>(64, false, false);
        #region Abstract Methods
        protected abstract void ConnectChannel(ChannelConfig channel);
        protected abstract void DisconnectChannel(ChannelConfig channel);
        protected abstract void OnStart();
        protected abstract void OnStop();

        #endregion
        #region Constructor
        protected ChannelManagerBase()
        {
            isStarted = false;

            channels = new List<ChannelConfig>();

            initializedEvent = new ManualResetEvent(false);
            stoppedEvent = new ManualResetEvent(true);
        }

        #endregion
        /// <summary>
        /// Returns the listed channel for index, or connects a new one, starting processing on
        /// first use. Throws SubStreamException when initialization takes over 15 s, when
        /// processing has stopped meanwhile, or when the connect request does not succeed.
        /// </summary>
        public ChannelConfig GetOrConnectChannel(int index, ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters, ArchiveSubStreamParameters archiveParameters = null)
        {
            var lookup = new ChannelLookup();
            lookup.ChannelIndex = index;

            var needsStart = false;
            var lockObject = syncRoot;
            bool lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                // Only the caller that flips isStarted starts processing. The flag is set before
                // StartProcessing runs, so concurrent callers skip the start and wait on
                // initializedEvent below.
                if (!isStarted)
                {
                    isStarted = true;
                    needsStart = true;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
            if (needsStart)
            {
                StartProcessing(connectionParameters, subStreamParameters);
            }
            // Every caller, including the one that started processing, waits at most 15000 ms for
            // StartProcessing to set the event.
            if (!initializedEvent.WaitOne(15000))
            {
                throw new SubStreamException($"Channel with index {lookup.ChannelIndex} did not wait for initialization");
            }
            lockObject = syncRoot;
            lockTaken = false;

            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                // isStarted may have been cleared by a StopProcessing that ran after
                // initialization.
                if (!isStarted)
                {
                    throw new SubStreamException($"Channel with index {lookup.ChannelIndex} Not initialized");
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }

            // Failures from here on release the index before rethrowing; the two checks above
            // throw without releasing.
            try
            {
                lockObject = syncRoot;
                lockTaken = false;

                ChannelConfig channel;
                try
                {
                    Monitor.Enter(lockObject, ref lockTaken);
                    channel = channels.Find(new Predicate<ChannelConfig>(lookup.MatchesIndex));
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(lockObject);
                }

                if (channel != null)
                {
                    return channel;
                }

                channel = CreateChannel(lookup.ChannelIndex, connectionParameters, subStreamParameters, archiveParameters);

                // The connect runs on the worker. This thread blocks in request.Wait, which
                // HandleRequest pairs with request.Release, and a false WaitSucceeded becomes an
                // exception.
                var request = new ChannelRequest(ChannelRequestType.Connect, channel);
                requestQueue.Write222(request);
                request.Wait();
                if (!request.WaitSucceeded)
                {
                    throw new SubStreamException($"Could not connect the index channel: {lookup.ChannelIndex} F52DC42C-36E1-4076-A86B-097652F5AEF8");
                }
                return channel;


            }
            catch (Exception)
            {
                // If the channel never reached the list, ReleaseChannel finds nothing and returns;
                // otherwise it queues a Disconnect.
                ReleaseChannel(lookup.ChannelIndex);
                throw;
            }
        }

        /// <summary>
        /// Queues a Disconnect for the channel with this index and returns without waiting; an
        /// index that is not in the list is ignored.
        /// </summary>
        public void ReleaseChannel(int index)
        {
            
            var lookup = new ReleaseLookup();
            lookup.ChannelIndex = index; 

            ChannelConfig channel;
            lock (syncRoot)
            {
                channel = channels.Find(new Predicate<ChannelConfig>(lookup.MatchesIndex));
            }
            if (channel == null)
            {
                return;
            }
            var request = new ChannelRequest(ChannelRequestType.Disconnect, channel);
            requestQueue.Write222(request);
        }

        protected virtual ChannelConfig CreateChannel(int index, ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters, ArchiveSubStreamParameters archiveParameters)
        {
            return new ChannelConfig(index, connectionParameters, subStreamParameters, archiveParameters);
        }

        private void StartProcessing(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
        {
            try
            {
                // Continues after at most 15 s, whether or not a previous stop has finished.
                stoppedEvent.WaitOne(15000);
                ConnectionParams = connectionParameters;
                SubStreamParams = subStreamParameters;
                OnStart();
                if (worker != null)
                {
                    worker.Stop();
                    worker = null;
                }
                if (worker == null)
                {
                    worker = ThreadWorker.Start2(ProcessRequests);
                }
                lock (syncRoot)
                {
                    // Each run starts with an empty channel list, and only then are waiting
                    // callers let through.
                    channels.Clear();
                    initializedEvent.Set();
                }
            }
            catch (Exception)
            {
                // Undoes a partial start so that isStarted is false again and a later call can
                // retry.
                StopProcessing();
                throw;
            }
        }

        private void StopProcessing()
        {
            try
            {
                // Reset first, so a StartProcessing that races with this stop waits until the
                // state below is cleared.
                stoppedEvent.Reset();
                OnStop();
            }
            finally
            {
                lock (syncRoot)
                {
                    // Requests still queued are drained, given a null Config and released, which
                    // pairs with the Wait in GetOrConnectChannel; after that the queue and flags
                    // are reset.
                    var list = requestQueue.WaitAll(1000);
                    if (list != null)
                    {
                        foreach (var request in list)
                        {
                            request.Config = null;
                            request.Release();
                        }
                    }
                    requestQueue.Reset();
                    isStarted = false;
                    initializedEvent.Reset();
                    stoppedEvent.Set();
                    // When this is reached from HandleRequest it runs on the worker thread itself,
                    // and the loop there also ends because stopRequested is set.
                    worker?.Stop();
                }
            }
        }

        private void ProcessRequests(CancellationContext context)
        {
            try
            {
                var stopRequested = false;
                var cancellationToken = context.Token;
                // Runs until a disconnect empties the list or the token is cancelled. The 1000 ms
                // wait bounds how long the loop goes without re-checking both, and a null result
                // is skipped.
                while (!(stopRequested || cancellationToken.IsCancellationRequested))
                {
                    var request = requestQueue.Wait(1000);
                    if (request != null)
                    {
                        try
                        {
                            HandleRequest(request, out stopRequested);
                        }
                        catch (Exception exception)
                        {
                            // A failing request is logged, and the loop moves on to the next one.
                            LogHelper.LogError(exception, $"Error executing a type of type {request.RequestType} channel {request.Config.ChannelIndex} Type of flow {request.Config.SubStream.StreamType}");
                        }
                    }
                }
            }
            catch (Exception exception2)
            {
                LogHelper.LogError(exception2, "Error in the process of processing channel requests");
            }
        }

        private void HandleRequest(ChannelRequest request, out bool stopRequested)
        {
            stopRequested = false;
            var requestType = request.RequestType;
            switch (requestType)
            {
                case ChannelRequestType.Connect:
                    {
                        // The request is released and the config listed only after ConnectChannel
                        // returns; if ConnectChannel throws, neither happens and ProcessRequests
                        // logs the error.
                        ConnectChannel(request.Config);
                        request.Release();
                        lock (syncRoot)
                        {
                            channels.Add(request.Config);
                        }
                        return;
                    }
                case ChannelRequestType.Disconnect:
                    {
                        try
                        {
                            DisconnectChannel(request.Config);
                        }
                        finally
                        {
                            var flag = false;
                            lock (syncRoot)
                            {
                                // Removal happens even if DisconnectChannel throws. For example,
                                // with two channels connected and both released, the second
                                // Disconnect leaves the count at 0 and triggers StopProcessing.
                                channels.Remove(request.Config);
                                if (channels.Count == 0)
                                {
                                    flag = true;
                                }
                            }
                            if (flag)
                            {
                                stopRequested = true;
                                StopProcessing();
                            }
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Predicate holder that lets List.Find match a channel by ChannelIndex; ReleaseLookup does
        /// the same for ReleaseChannel.
        /// </summary>
        private sealed class ChannelLookup
        {
            public int ChannelIndex;

            internal bool MatchesIndex(ChannelConfig channel)
            {
                return channel.ChannelIndex == ChannelIndex;
            }
        }

        private sealed class ReleaseLookup
        {
            public int ChannelIndex;

            internal bool MatchesIndex(ChannelConfig channel)
            {
                return channel.ChannelIndex == ChannelIndex;
            }
        }
    }
}
