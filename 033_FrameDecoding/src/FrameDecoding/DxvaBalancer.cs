/*
 * Decides whether a subscriber's stream may be decoded through DXVA and keeps a shared registry of
 * subscriber loads. CreateSession hands out subscriptions that are kept in a list until they are
 * disposed. IsSubscribed admits a new stream only when every session, CPU and GPU limit still
 * holds, and then records its load. Rebalance asks GpuLoadBalancer to move subscribers between CPU
 * and GPU, and the Add, Remove, Update and failure methods keep the registry current. The list and
 * registry are touched only under m_syncRoot, while subscriptions are told of changes after the
 * lock has been released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Decoders.DecodingServer.ClientSide.Dxva;
using BufferContracts;
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    /// Dxva requirements.
    /// </summary>
    public class DxvaBalancer : ISubscriptionChecker
    {

        /// <summary>
        /// Raised by IsSubscribed before it checks limits and by Rebalance before it balances.
        /// </summary>
        public event Action BeforeBalance;

        /// <summary>
        /// Raised only when IsSubscribed records a new key or when Rebalance produces a result
        /// other than None.
        /// </summary>
        public event Action AfterBalance;

        /// <summary>
        /// Subscriptions created by CreateSession. Remove drops an entry, and
        /// NotifyAboutChangeBucket reads the list to find which subscriptions to notify.
        /// </summary>
        private readonly List<DxvaDecodingSubscription> m_providerList = new List<DxvaDecodingSubscription>();

        /// <summary>
        /// Guards both m_providerList and m_importantMetricsHistory, so every read and write of
        /// either goes through this lock.
        /// </summary>
        private readonly object m_syncRoot = new object();

        private readonly Logger m_logger = ErrorReporter.GetLogger("HwAccelerationInfo");

        /// <summary>
        /// Load registry shared by IsSubscribed, GetCount, Rebalance and the subscriber methods.
        /// </summary>
        private readonly DecoderLoadRegistry m_importantMetricsHistory = new DecoderLoadRegistry(60000);

        private readonly IFrameResolver m_dxvaFrameSizeProvider;

        private readonly IImageAdjustments m_dxvaControllerParamsProvider;

        private readonly ChannelDescriptor m_videoRenderParams;

        public DxvaBalancer(
            IFrameResolver dxvaFrameSizeProvider,
            IImageAdjustments dxvaControllerParamsProvider,
            ChannelDescriptor videoRenderParams)
        {
            if (dxvaFrameSizeProvider == null)
            {
                throw new ArgumentNullException(nameof(dxvaFrameSizeProvider));
            }

            if (dxvaControllerParamsProvider == null)
            {
                throw new ArgumentNullException(nameof(dxvaControllerParamsProvider));
            }

            if (videoRenderParams == null)
            {
                throw new ArgumentNullException(nameof(videoRenderParams));
            }

            m_dxvaFrameSizeProvider = dxvaFrameSizeProvider;
            m_dxvaControllerParamsProvider = dxvaControllerParamsProvider;
            m_videoRenderParams = videoRenderParams;
        }

        /// <inheritdoc/>
        public IDecoderSession CreateSession(Guid subscribedId, bool needToUseGpu)
        {
            // A subscriber gets an untracked EmptyWatcher when hardware acceleration is off, when
            // it did not ask for the GPU, or when the provider is not enabled. Only real
            // subscriptions enter m_providerList.
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return new EmptyWatcher(subscribedId);
            }

            if (!needToUseGpu || !m_dxvaControllerParamsProvider.IsEnabled())
            {
                return new EmptyWatcher(subscribedId);
            }

            lock (m_syncRoot)
            {
                var provider = new DxvaDecodingSubscription(subscribedId, this);
                // Hands Remove to the subscription. Remove takes the subscription out of
                // m_providerList under the lock, so it stops being notified.
                provider.AddDisposed(Remove);
                m_providerList.Add(provider);
                return provider;
            }
        }

        /// <summary>
        /// Works as a chain of rejections. Hardware acceleration must be on, rendering must be
        /// onscreen, the format must be DXVA, IsAvailable must be false and the resolved frame size
        /// must not be IsSupported. Only then are the limits checked.
        /// </summary>
        bool ISubscriptionChecker.IsSubscribed(Guid subscribedId, FrameInfo decoderBucket)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return false;
            }

            if (decoderBucket.IsOffscreenRendering)
            {
                return false;
            }

            if (decoderBucket.Format != Contracts.VideoSurfaceFormats.Dxva)
            {
                return false;
            }

            if (m_dxvaControllerParamsProvider.IsAvailable())
            {
                return false;
            }

            var mediaSubscriberIsNeedGpuToUsage = new StreamKey(subscribedId, decoderBucket.PixelFormat);

            var requestMetrics = m_dxvaFrameSizeProvider.Resolve(mediaSubscriberIsNeedGpuToUsage);
            // When the provider is ControllerParams, a frame smaller than Curve in either
            // dimension is rejected here.
            if (m_dxvaControllerParamsProvider.IsSupported(requestMetrics))
            {
                return false;
            }

            NotifyAboutDxvaChangeCondition();

            // When the provider is ControllerParams, these compare the decoder's Width with
            // Contrast and its Height with Brightness. Either one being true blocks admission.
            var hasExternalLoadByCpu = m_dxvaControllerParamsProvider.IsActive();
            var hasExternalLoadByGpu = m_dxvaControllerParamsProvider.IsReady();

            // The limits are read outside the lock: Saturation is used as the CPU limit, Denoise
            // as the GPU limit and Gamma as the session limit.
            var dxvaMinimalRequirementsByCpu = m_dxvaControllerParamsProvider.Saturation;
            var dxvaMinimalRequirementsByGpu = m_dxvaControllerParamsProvider.Denoise;
            var dxvaMinimalRequirementsSessions = m_dxvaControllerParamsProvider.Gamma;
            lock (m_syncRoot)
            {
                // A key already in use is refused. A key that is already tracked is accepted at
                // once, without checking the limits again and without raising AfterBalance.
                if (m_importantMetricsHistory.IsKeyInUse(mediaSubscriberIsNeedGpuToUsage))
                {
                    return false;
                }

                if (m_importantMetricsHistory.IsKeyTracked(mediaSubscriberIsNeedGpuToUsage))
                {
                    return true;
                }

                var importantMetricsSnapshot = new SubscriberLoad(requestMetrics, 25);

                var dxvaSubscribersSessions = m_importantMetricsHistory.CountEntries();
                var dxvaSubscribersMetricsByGpu = m_importantMetricsHistory.GetTotalMegapixelsPerSecond();
                var dxvaSubscribersMetricsByCpu = m_importantMetricsHistory.GetAverageUsage();
                // The new stream is counted in both the session check and the GPU check, but the
                // CPU average is checked without it. For example, with Gamma 4 and three entries,
                // 3+1<=4 passes. With Denoise 500, a current total of 400 and a new stream of 120,
                // 520 exceeds 500 and the stream is refused.
                var isAllConditionsSupported = !hasExternalLoadByCpu &&
                                               !hasExternalLoadByGpu &&
                                               dxvaSubscribersSessions + 1 <= dxvaMinimalRequirementsSessions &&
                                               dxvaSubscribersMetricsByCpu <= dxvaMinimalRequirementsByCpu &&
                                               dxvaSubscribersMetricsByGpu + importantMetricsSnapshot.MegapixelsPerSecond <= dxvaMinimalRequirementsByGpu;
                if (!isAllConditionsSupported)
                {
                    return false;
                }

                // Stores the load so the next call for this key returns early through
                // IsKeyTracked.
                m_importantMetricsHistory.SetKeyLoad(mediaSubscriberIsNeedGpuToUsage, importantMetricsSnapshot);
            }
            NotifyAboutChangeGpuMetrics();
            return true;
        }

        /// <summary>
        /// The first output holds the registry's total megapixels per second. Both outputs are zero
        /// when hardware acceleration is off. They are read inside one lock, so the two values come
        /// from the same registry state.
        /// </summary>
        public void GetCount(out double averageCreateSessions, out int subscribers)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                averageCreateSessions = 0;
                subscribers = 0;
                return;
            }

            lock (m_syncRoot)
            {
                averageCreateSessions = m_importantMetricsHistory.GetTotalMegapixelsPerSecond();
                subscribers = m_importantMetricsHistory.CountEntries();
            }
        }

        /// <inheritdoc/>
        public void Rebalance()
        {
            // Rebalancing needs both hardware acceleration and DXVA copy-native mode. Otherwise
            // nothing happens and no event is raised.
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            if (!m_videoRenderParams.UsingDxvaCopyNative())
            {
                return;
            }

            NotifyAboutDxvaChangeCondition();

            BalanceConfig dxvaRequirementsResult;
            lock (m_syncRoot)
            {
                // Drops stale keys first, so the balancer does not count them.
                m_importantMetricsHistory.RemoveStaleKeys();
                // The provider's IsAvailable result is passed to the balancer as the external GPU
                // load flag.
                var hasExternalLoadByGpu = m_dxvaControllerParamsProvider.IsAvailable();
                var dxvaRequirementBalancer = new GpuLoadBalancer(
                    m_dxvaControllerParamsProvider, m_importantMetricsHistory, m_dxvaFrameSizeProvider, hasExternalLoadByGpu);
                dxvaRequirementsResult = dxvaRequirementBalancer.ComputeBalance();
                // A None result returns inside the lock. AfterBalance is not raised and no bucket
                // is notified.
                if (dxvaRequirementsResult.BalanceType == BalanceType.None)
                {
                    return;
                }

                if (dxvaRequirementsResult.BalanceType == BalanceType.CpuToGpu)
                {
                    // Only marks each device's direction in the registry. Both helpers run while
                    // the lock is still held.
                    dxvaRequirementsResult.Devices.ForEach(MoveToDxva);
                }
                else if (dxvaRequirementsResult.BalanceType == BalanceType.GpuToCpu)
                {
                    dxvaRequirementsResult.Devices.ForEach(MoveFromDxva);
                }
            }

            NotifyAboutChangeGpuMetrics();

            // Notification happens after the lock is released. Distinct ensures that several
            // devices sharing one stream key trigger only one notification for that key.
            var subscribesToChangeBucket = dxvaRequirementsResult.
                Devices.
                Select(source => source.ChannelResolution().Key()).
                Distinct();
            foreach (var subscribesTo in subscribesToChangeBucket)
            {
                NotifyAboutChangeBucket(subscribesTo);
            }
        }

        /// <inheritdoc/>
        public void AddCpuSubscriber(SubscriberKey usingProvider)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            // CPU subscribers enter the registry without a load snapshot. Only their stream's
            // subscriptions are notified.
            m_logger.DebugFormat($"Create a CPU subscriber. {usingProvider}");
            lock (m_syncRoot)
            {
                m_importantMetricsHistory.AddSubscriber(usingProvider);
            }
            NotifyAboutChangeBucket(usingProvider.ChannelResolution().Key());
        }

        /// <inheritdoc/>
        public void RemoveCpuSubscriber(SubscriberKey usingProvider)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            m_logger.DebugFormat($"Remove the CPU subscriber. {usingProvider}");
            lock (m_syncRoot)
            {
                m_importantMetricsHistory.RemoveSubscriber(usingProvider);
            }
            NotifyAboutChangeBucket(usingProvider.ChannelResolution().Key());
        }

        /// <inheritdoc/>
        public void AddGpuSubscriber(SubscriberKey usingProvider)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            m_logger.DebugFormat($"Create a GPU subscriber. {usingProvider}");
            // The frame size is resolved and the snapshot is built before the lock is taken, so
            // the call to the resolver does not hold m_syncRoot.
            var importantMetricsSnapshot = new SubscriberLoad(m_dxvaFrameSizeProvider.Resolve(usingProvider.ChannelResolution().Key()), 25);
            lock (m_syncRoot)
            {
                m_importantMetricsHistory.RegisterSubscriber(usingProvider, importantMetricsSnapshot);
            }
            NotifyAboutChangeBucket(usingProvider.ChannelResolution().Key());
        }

        /// <inheritdoc/>
        public void RemoveGpuSubscriber(SubscriberKey usingProvider)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            m_logger.DebugFormat($"Remove the GPU subscriber. {usingProvider}");
            lock (m_syncRoot)
            {
                m_importantMetricsHistory.UnregisterSubscriber(usingProvider);
            }
            NotifyAboutChangeBucket(usingProvider.ChannelResolution().Key());
        }

        /// <inheritdoc/>
        public void OnGpuSubscriberFailed(ChannelResolution sender)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            m_logger.DebugFormat($"Unsuccessful attempt to create a GPU subscriber. {sender}");
            lock (m_syncRoot)
            {
                // Records the failed key in the registry and then notifies that stream's
                // subscriptions.
                m_importantMetricsHistory.ReserveKey(sender.Key());
            }
            NotifyAboutChangeBucket(sender.Key());
        }

        /// <inheritdoc/>
        public void UpdateGpuSubscriber(ChannelResolution sender, double cpuValue, FrameSize gpuFrameParams, double gpuValue)
        {
            if (!m_videoRenderParams.UsingHardwareAcceleration())
            {
                return;
            }

            lock (m_syncRoot)
            {
                // Only updates the measured loads: no event or notification follows. The new
                // values are seen by the next IsSubscribed, GetCount or Rebalance.
                m_importantMetricsHistory.UpdateLoads(sender, gpuValue, cpuValue);
            }
        }

        /// <summary>
        /// Matches subscriptions whose subscription id equals the key's Id. The matches are copied
        /// under the lock and notified after it. This way NotifyUpdated runs without m_syncRoot
        /// held, and a Remove during notification cannot change the collection being enumerated.
        /// </summary>
        private void NotifyAboutChangeBucket(StreamKey targetToChange)
        {
            List<DxvaDecodingSubscription> ids;
            lock (m_syncRoot)
            {
                ids = m_providerList.Where(provider => provider.GetSubscriptionId() == targetToChange.Id()).ToList();
            }

            foreach (var provider in ids)
            {
                provider.NotifyUpdated();
            }
        }

        private void Remove(DxvaDecodingSubscription p)
        {
            lock (m_syncRoot)
            {
                m_providerList.Remove(p);
            }
        }

        private void NotifyAboutDxvaChangeCondition()
        {
            // The null-conditional invoke makes raising the event a no-op when nothing is
            // attached.
            BeforeBalance?.Invoke();
        }

        private void NotifyAboutChangeGpuMetrics()
        {
            AfterBalance?.Invoke();
        }

        private void MoveToDxva(SubscriberKey p)
        {
            m_importantMetricsHistory.SetBalanceType(p, BalanceType.CpuToGpu);
        }

        private void MoveFromDxva(SubscriberKey p)
        {
            m_importantMetricsHistory.SetBalanceType(p, BalanceType.GpuToCpu);
        }
    }
}
