/*
 * Decides which frames get decoded for a group of subscribers. MergeSubscribers combines all
 * subscribers' parameters into one settings object; each subscriber can only widen what is
 * decoded. UpdateFrameStatistics tracks the length of key-frame groups and the frame timing. From
 * these it sets needSkipping, with hysteresis, and IsDecodingEnabled reports it. Three rate
 * limiters gate decoding per frame time: the main limiter, which can be reconfigured, a fixed 1.5
 * fps fallback and a sliding window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.DecodingSystem;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    ///     Принятие решения о декодировании кадров для подписчиков
    /// </summary>
    internal class DecodingCoordinator
    {
        #region Поля и свойства

        /// <summary>
        /// Counts dependent frames since the last key frame; it is reset on every key frame.
        /// </summary>
        private int nonKeyFramesCountFromLastKeyFrame;
        /// <summary>
        /// Remembers that the last decision switched skipping on, so the looser 3000 threshold
        /// keeps it on.
        /// </summary>
        private bool lastDefinitationValue;
        /// <summary>
        /// Volatile, so IsDecodingEnabled reads the latest decision without taking a lock.
        /// </summary>
        private volatile bool needSkipping;

        private readonly DateTimeFlowStatistics _lastSubscribersInvokedTimeStatistics = new DateTimeFlowStatistics(10000, 5, 3000);
        private readonly DoubleFlowStatistics _lastSubscribersInvokedTimeDifferenceStatistics = new DoubleFlowStatistics(20, 5, 3000);
        private int timeOfDefineForSkipping = Environment.TickCount;

        /// <summary>
        /// Not readonly, because SetFrameRateLimit swaps it between FrameRateLimiter and
        /// BurstRateLimiter.
        /// </summary>
        private FrameRateLimiter _decodingRateLimiter = new FrameRateLimiter(5d);
        private readonly FrameRateLimiter _fallbackRateLimiter = new FrameRateLimiter(1.5);
        private readonly SlidingWindowLimiter _windowLimiter = new SlidingWindowLimiter();

        #endregion Поля и свойства

        /// <summary>
        ///     Можно ли пропускать зависимые кадры
        /// </summary>
        public bool IsDecodingEnabled()
        {
            // Returns the skipping decision computed by UpdateFrameStatistics.
            return needSkipping;
        }

        /// <summary>
        ///     Объединить параметры декодирования подписчиков
        /// </summary>
        public SubscriberSettings MergeSubscribers(List<SubscriberEntry> subscribers)
        {
            // Starts from the most restrictive defaults: 1 fps, key frames only, no
            // reinitialisation. Each subscriber below can only loosen them.
            var settings = new SubscriberSettings
            {
                DecodingParams =
                {
                    DecodingFps = 1d,
                    DecodingFpsLimitOnlyForMjpeg = true,
                    VideoRequiredFramesSkippingMode = VideoRequiredFramesSkippingModes.OnlyKeyFrames,
                    DisableReinitializeDecoder = true
                }
            };
            DecodingSubscriberParams merged = settings.DecodingParams;

            foreach (SubscriberEntry subscriber in subscribers)
            {
                // The allowed count of concurrently used decoded frames is the sum of all
                // subscribers' queue lengths.
                merged.MaxConcurrentUsedDecodedFrame += subscriber.FrameCounter.QueueLength;
                DecodingSubscriberParams parameters = subscriber.Subscriber.DecodingParams;
                VideoRequiredTypes videoRequiredType = parameters.VideoRequiredType;
                merged.VideoRequiredType |= videoRequiredType;

                // Reinitialisation stays disabled only if every subscriber disables it.
                if (!parameters.DisableReinitializeDecoder)
                    merged.DisableReinitializeDecoder = false;

                // The highest requested fps wins. Example: subscribers asking 2 and 8 fps give 8.
                if (parameters.DecodingFps > merged.DecodingFps)
                    merged.DecodingFps = parameters.DecodingFps;

                if (parameters.UseAccurateDecodingFps)
                    merged.UseAccurateDecodingFps = true;

                if (!parameters.DecodingFpsLimitOnlyForMjpeg)
                    merged.DecodingFpsLimitOnlyForMjpeg = false;

                // The least restrictive skipping mode wins, but subscribers that want only
                // Analytics do not take part.
                if (videoRequiredType != VideoRequiredTypes.Analytics && parameters.VideoRequiredFramesSkippingMode < merged.VideoRequiredFramesSkippingMode)
                    merged.VideoRequiredFramesSkippingMode = parameters.VideoRequiredFramesSkippingMode;

                if (parameters.DisablePartlyDecodeForH264AndMpeg4)
                    merged.DisablePartlyDecodeForH264AndMpeg4 = true;

                // The last subscriber with non-null AdditionalDecodingInfo wins.
                if (parameters.AdditionalDecodingInfo != null)
                    merged.AdditionalDecodingInfo = parameters.AdditionalDecodingInfo;

                if (parameters.IsUseVideoCardDecoding)
                    merged.IsUseVideoCardDecoding = true;

                if (parameters.ForceUseAltVideoDecoder)
                    merged.ForceUseAltVideoDecoder = true;
            }

            merged.PostDecodingParameters = MergePostDecodingParameters(subscribers);

            // Analytics is kept only when it is the sole requested type. Example: Analytics |
            // Decoded becomes Decoded.
            if (merged.VideoRequiredType.HasFlag(VideoRequiredTypes.Analytics) && merged.VideoRequiredType != VideoRequiredTypes.Analytics)
                merged.VideoRequiredType &= ~VideoRequiredTypes.Analytics;

            // With an empty list the defaults above are returned, and PostDecodingParameters is
            // null.
            return settings;
        }

        /// <summary>
        ///     Объединить параметры преобразования после декодирования
        /// </summary>
        private static VideoConvertorParameters MergePostDecodingParameters(List<SubscriberEntry> subscribers)
        {
            if (!subscribers.Any())
                return null;

            // A subscriber that needs decoded frames but has no conversion parameters forces null,
            // so frames are left unconverted for everyone.
            if (subscribers.Any(subscriber => subscriber.Subscriber.DecodingParams.PostDecodingParameters == null && subscriber.Subscriber.DecodingParams.VideoRequiredType.HasFlag(VideoRequiredTypes.Decoded)))
                return null;

            List<SubscriberEntry> subscribersWithParameters = subscribers.Where(subscriber => subscriber.Subscriber.DecodingParams.PostDecodingParameters != null).ToList();

            //Разная ориентация изображения у подписчиков
            if (subscribersWithParameters.Any(subscriber => subscriber.Subscriber.DecodingParams.PostDecodingParameters.RotationMode != subscribersWithParameters.First().Subscriber.DecodingParams.PostDecodingParameters.RotationMode))
                return null;

            // Chooses the widest scaled width, and separately the best scaling quality, among
            // subscribers that have parameters.
            int maxScaledWidth = 0;
            IppScaleQuality maxScalingQuality = default(IppScaleQuality);
            VideoConvertorParameters widestParameters = null;
            foreach (SubscriberEntry subscriber in subscribersWithParameters)
            {
                VideoConvertorParameters parameters = subscriber.Subscriber.DecodingParams.PostDecodingParameters;
                if (parameters.ScalingQuality > maxScalingQuality)
                    maxScalingQuality = parameters.ScalingQuality;

                // Strict > means that among equal widths the first subscriber wins. Widths of 0 or
                // less never set widestParameters, which gives null below.
                if (parameters.ScaledWidth > maxScaledWidth)
                {
                    maxScaledWidth = parameters.ScaledWidth;
                    widestParameters = parameters;
                }
            }

            if (widestParameters == null)
                return null;

            // Example: A is 640 wide at higher quality and B is 1280 wide at lower quality. The
            // result is a new 1280-wide parameter set with A's quality; the subscriber's own
            // object is not changed.
            if (widestParameters.ScalingQuality != maxScalingQuality)
                widestParameters = new VideoConvertorParameters(widestParameters.ScaledWidth, widestParameters.ScaledHeight, maxScalingQuality, widestParameters.PixelFormat, widestParameters.RotationMode, widestParameters.DecodingBuffersCount);

            return widestParameters;
        }

        /// <summary>
        ///     Обновить статистику кадров и определить, можно ли пропускать зависимые кадры
        /// </summary>
        public void UpdateFrameStatistics(RawFrameWrapper rawFrame, VideoRequiredFramesSkippingModes skippingMode)
        {
            // On a key frame the group length is recorded: that frame plus the dependent frames
            // before it. Example: key, three dependents, key records 4.
            if (!rawFrame.IsDependentFrame())
            {
                _lastSubscribersInvokedTimeDifferenceStatistics.Add(nonKeyFramesCountFromLastKeyFrame + 1);
                nonKeyFramesCountFromLastKeyFrame = 0;
            }
            else
            {
                nonKeyFramesCountFromLastKeyFrame++;
            }

            _lastSubscribersInvokedTimeStatistics.Add(rawFrame.TimeStamp);

            // Re-evaluates when IsTimeElapsed passes for the 2000 ms period on
            // timeOfDefineForSkipping, and only while both statistics are current within 5000.
            if (ClientActivityChecker.IsTimeElapsed(ref timeOfDefineForSkipping, 2000d)
                && _lastSubscribersInvokedTimeStatistics.IsStatisticsActual(5000)
                && _lastSubscribersInvokedTimeDifferenceStatistics.IsStatisticsActual(5000))
            {
                double maxGroupLength = _lastSubscribersInvokedTimeDifferenceStatistics.Max;
                // A largest group of 1 or less means every frame is a key frame, so there is
                // nothing to skip.
                if (maxGroupLength <= 1d)
                {
                    needSkipping = false;
                    return;
                }

                double averageInterval = _lastSubscribersInvokedTimeStatistics.Avg;
                if (averageInterval > 0d)
                {
                    // The average interval times the largest group length is compared with 2500,
                    // which switches skipping on. Example: 40 × 50 = 2000 switches it on.
                    if (averageInterval * maxGroupLength <= 2500d)
                    {
                        lastDefinitationValue = true;
                        needSkipping = true;
                        return;
                    }

                    // Hysteresis: skipping that is already on stays on up to 3000. Example: 40 ×
                    // 70 = 2800 keeps it on, and 40 × 80 = 3200 switches it off. A non-positive
                    // average changes nothing.
                    if (!lastDefinitationValue || !needSkipping || !(averageInterval * maxGroupLength <= 3000d))
                    {
                        lastDefinitationValue = false;
                        needSkipping = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Установить ограничение частоты декодирования
        /// </summary>
        public void SetFrameRateLimit(double frameRate, bool useBurstLimiter)
        {
            // BurstRateLimiter derives from FrameRateLimiter, so the field can hold either type.
            bool isBurstLimiter = _decodingRateLimiter is BurstRateLimiter;
            if (useBurstLimiter && !isBurstLimiter)
            {
                // Changing the limiter kind replaces the instance with a new one at the given
                // rate, so the old limiter's state is dropped.
                _decodingRateLimiter = new BurstRateLimiter(frameRate);
                return;
            }

            if (!useBurstLimiter && isBurstLimiter)
            {
                _decodingRateLimiter = new FrameRateLimiter(frameRate);
                return;
            }

            // Same kind as before: only the rate is changed, and the limiter keeps its state.
            _decodingRateLimiter.SetRate(frameRate);
        }

        public bool ShouldDecodeAt(DateTime timeOfFrame)
        {
            return _decodingRateLimiter.IsAllowed(timeOfFrame);
        }

        /// <summary>
        /// force is passed to the sliding window limiter unchanged.
        /// </summary>
        public bool IsWithinLimit(DateTime timeOfFrame, bool force = false)
        {
            return _windowLimiter.IsAllowed(timeOfFrame, force);
        }

        /// <summary>
        /// Fixed at 1.5 fps, whatever SetFrameRateLimit sets.
        /// </summary>
        public bool IsWithinFallbackRate(DateTime timeOfFrame)
        {
            return _fallbackRateLimiter.IsAllowed(timeOfFrame);
        }
    }
}
