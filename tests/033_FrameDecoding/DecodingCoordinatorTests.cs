using System;
using System.Collections.Generic;
using System.Threading;
using Contracts;
using FrameDecoding;
using Gardalor;
using Gardalor.DecodingSystem;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Tests.FrameDecoding
{
    public class DecodingCoordinatorTests
    {
        class Consumer : IFrameConsumer
        {
            public int QueueLength { get; set; }
            public void OnFrameReceived(DecodedFrameStatus status, DecodedFrame frame) { }
        }

        static SubscriberEntry Entry(double fps, VideoRequiredFramesSkippingModes skipping, VideoRequiredTypes type, VideoConvertorParameters size, int queue)
        {
            var subscriber = new DecoderSubscriber(Guid.NewGuid(), type);
            subscriber.Parameters.DecodingFps = fps;
            subscriber.Parameters.VideoRequiredFramesSkippingMode = skipping;
            subscriber.Parameters.PostDecodingParameters = size;
            return new SubscriberEntry(subscriber, new Consumer { QueueLength = queue }, new FrameRateLimiter(fps));
        }

        [Fact]
        public void SubscribersMergeIntoTheWidestPictureTheHighestRateAndTheLeastSkipping()
        {
            var coordinator = new DecodingCoordinator();
            var wide = Entry(5, VideoRequiredFramesSkippingModes.OnLowFps, VideoRequiredTypes.ImageBgrBuffer,
                new VideoConvertorParameters { ScaledWidth = 640, ScaledHeight = 480, ScalingQuality = IppScaleQuality.ippNearest }, 2);
            var fast = Entry(12, VideoRequiredFramesSkippingModes.Dependent, VideoRequiredTypes.Analytics,
                new VideoConvertorParameters { ScaledWidth = 320, ScaledHeight = 240, ScalingQuality = IppScaleQuality.ippCubic }, 3);
            fast.Subscriber.Parameters.UseAccurateDecodingFps = true;

            DecodingSubscriberParams merged = coordinator.MergeSubscribers(new List<SubscriberEntry> { wide, fast }).DecodingParams;
            Assert.Equal(12, merged.DecodingFps);
            Assert.True(merged.UseAccurateDecodingFps);
            Assert.Equal(5, merged.MaxConcurrentUsedDecodedFrame);
            // an analytics subscriber does not lower the skipping; analytics is dropped beside pictures
            Assert.Equal(VideoRequiredFramesSkippingModes.OnLowFps, merged.VideoRequiredFramesSkippingMode);
            Assert.Equal(VideoRequiredTypes.ImageBgrBuffer, merged.VideoRequiredType);
            // the widest picture at the best scaling quality asked
            Assert.Equal(640, merged.PostDecodingParameters.ScaledWidth);
            Assert.Equal(IppScaleQuality.ippCubic, merged.PostDecodingParameters.ScalingQuality);

            // subscribers that want the picture turned differently get no common conversion
            fast.Subscriber.Parameters.PostDecodingParameters.RotationMode = (global::Gardalor.Config.RotationModes)1;
            Assert.Null(coordinator.MergeSubscribers(new List<SubscriberEntry> { wide, fast }).DecodingParams.PostDecodingParameters);
        }

        [Fact]
        public void TheRateLimitSpacesFramesAndTheAccurateOneKeepsTheAverageRate()
        {
            var coordinator = new DecodingCoordinator();
            DateTime start = new DateTime(2026, 1, 1);
            int Passed()
            {
                int count = 0;
                for (int i = 0; i < 14; i++)
                    if (coordinator.ShouldDecodeAt(start.AddMilliseconds(150 * i)))
                        count++;
                return count;
            }
            coordinator.SetFrameRateLimit(5, false);
            Assert.Equal(7, Passed());      // frames 150 ms apart at 5 fps: every other one
            coordinator.SetFrameRateLimit(5, true);
            start = start.AddHours(1);
            Assert.Equal(10, Passed());     // 2.1 s at 5 fps on average
        }

        [Fact]
        public void DependentFramesMaySkipOnlyWhenKeyFramesComeOftenEnough()
        {
            var shortGroups = new DecodingCoordinator();
            var longGroups = new DecodingCoordinator();
            void Feed(DecodingCoordinator coordinator, int groupLength, int from, int count)
            {
                DateTime time = new DateTime(2026, 1, 1);
                for (int i = from; i < from + count; i++)
                {
                    RawFrame raw = i % groupLength == 0 ? (RawFrame)new RawH264IFrame() : new RawH264PFrame();
                    raw.TimeStamp = time.AddMilliseconds(40 * i);
                    coordinator.UpdateFrameStatistics(RawFrameWrapper.CreateFromRawFrame(raw), VideoRequiredFramesSkippingModes.DynamicallyOnLowFps);
                }
            }
            Feed(shortGroups, 25, 0, 25 * 7);       // a key frame every second
            Feed(longGroups, 100, 0, 100 * 7);      // a key frame every 4 s
            Thread.Sleep(2100);     // the decision is taken at most every two seconds, at the next frame
            Feed(shortGroups, 25, 25 * 7, 1);
            Feed(longGroups, 100, 100 * 7, 1);
            Assert.True(shortGroups.IsDecodingEnabled());
            Assert.False(longGroups.IsDecodingEnabled());
        }
    }
}
