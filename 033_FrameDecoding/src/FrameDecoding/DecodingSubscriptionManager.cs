/*
 * Creates and tracks decoding subscriptions for a single raw-frame provider. OpenStream asks the
 * decoding service for a distributor, wraps it in a DecodingSubscriber that writes to shared
 * memory, and stores the subscriber by client id. When a subscriber is disposed, its Disposed
 * event disposes the distributor it was built on. RemoveSubscriber and Dispose end subscriptions,
 * one at a time or all at once.
 */
using Gardalor.RealTimeFrameProviding;
using System.Collections.Concurrent;
using System;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    class DecodingSubscriptionManager : IDisposable, IStreamSession
    {
        private readonly FrameDecodingService _frameDecodingService;
        private readonly IRawFramesProvider _rawFramesProvider;
        private readonly ISharedMemoryFactory _buffersFactory;
        private readonly ConcurrentDictionary<Guid, DecodingSubscriber> _subscribers = new ConcurrentDictionary<Guid, DecodingSubscriber>();
        private readonly Logger _errorsLogger;

        public DecodingSubscriptionManager(FrameDecodingService frameDecodingService, IRawFramesProvider rawFramesProvider, ISharedMemoryFactory sharedMemoryBuffersFactory, Logger errorsLogger)
        {
            if (frameDecodingService == null) { throw new ArgumentNullException("frameDecodingService"); }
            if (sharedMemoryBuffersFactory == null) { throw new ArgumentNullException("sharedMemoryBuffersFactory"); }
            if (errorsLogger == null) { throw new ArgumentNullException("errorsLogger"); }
        
            _frameDecodingService = frameDecodingService;
            _rawFramesProvider = rawFramesProvider;
            _buffersFactory = sharedMemoryBuffersFactory;
            _errorsLogger = errorsLogger;
        }

        public SubscriptionHandle OpenStream(SubscriptionParameters subscriptionParameters)
        {
            if (subscriptionParameters == null) { throw new ArgumentNullException("subscriptionParameters"); }

            DecoderSubscriber decoderSubscriber = subscriptionParameters.Subscriber;
            Contracts.DecodedAsyncDistributor decodedAsyncDistributor = _frameDecodingService.OpenRotatedStream(_rawFramesProvider, subscriptionParameters.StreamType, decoderSubscriber);
            DecodingSubscriber decodingSubscriber = new DecodingSubscriber(decodedAsyncDistributor, decoderSubscriber.SubscriberParams, _buffersFactory, _errorsLogger);
            // The local handler captures this call's distributor, so each subscriber disposes only
            // the distributor it was created with.
            decodingSubscriber.Disposed += DisposeDistributor;
            // The key is the client id, and RemoveSubscriber must be called with that same id; the
            // returned handle carries the subscriber's own generated Id instead.
            if (!_subscribers.TryAdd(decoderSubscriber.ClientId, decodingSubscriber)) { throw new ArgumentException("decodingSubscriber: id duplicate"); }
            return new SubscriptionHandle(decodingSubscriber.Id, decodingSubscriber.BufferCount);
            
            void DisposeDistributor(object sender, EventArgs args) { decodedAsyncDistributor.Dispose(); }
        }

        public void RemoveSubscriber(Guid subscriberId)
        {
            DecodingSubscriber decodingSubscriber;
            // An unknown id does nothing, and a repeated removal finds nothing to dispose.
            if (_subscribers.TryRemove(subscriberId, out decodingSubscriber)) { decodingSubscriber.Dispose(); }
        }

        public void Dispose()
        {
            // Each Dispose also fires the subscriber's Disposed event, so the matching
            // distributors are disposed here as well.
            foreach (DecodingSubscriber decodingSubscriber in _subscribers.Values) { decodingSubscriber.Dispose(); }
            _subscribers.Clear();
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This reports the number of live subscriptions, not a limit.
        /// </summary>
        public int Capacity { get { return _subscribers.Count; } }
        public event EventHandler StateChanged;
    }
}
