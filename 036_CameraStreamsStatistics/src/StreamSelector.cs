/*
 * Picks the camera stream that best fits a requested frame size. The constructor looks up each
 * stream's frame size and swaps width and height for streams rotated by 90 degrees. SelectStream
 * returns the largest-area stream when the target is wider than WidthThreshold. Otherwise it
 * returns the active stream closest to the target by squared size difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.RealTimeFrameProviding.Statistics;
using Gardalor.Util;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
    internal class StreamSelector
    {
        /// <summary>
        /// Public, static and writable, so a change applies to every selector.
        /// </summary>
        public static int WidthThreshold = 960;

        private readonly List<StreamTypes> _streamTypes;
        private readonly CameraStreamsSource _cameraStreamsSource;
        private readonly RegionMap<FrameSize> _streamSizes;
        private readonly FrameSize _targetSize;
        /// <summary>
        /// Filled only by CalculateDistances, and only with streams whose size is not
        /// FrameSize.Inactive.
        /// </summary>
        private readonly Dictionary<StreamTypes, double> _distances = new Dictionary<StreamTypes, double>();

        public StreamSelector(Guid channelId, ICameraStreamSettingsProvider settingsProvider, CameraStreamsSource cameraStreamsSource, List<StreamTypes> streamTypes, FrameSize targetSize)
        {
            _targetSize = targetSize;
            _cameraStreamsSource = cameraStreamsSource;
            _streamTypes = streamTypes;
            // This instance method runs inside the constructor and relies on _cameraStreamsSource
            // being assigned just above.
            _streamSizes = BuildStreamRegions(_streamTypes, channelId);
            foreach (StreamTypes streamType in _streamTypes)
            {
                CameraStreamSettings settings = settingsProvider.GetStreamSettings(channelId, streamType);
                FrameSize size = _streamSizes.Get(streamType);
                // A 1920x1080 stream rotated by 90 degrees is stored as 1080x1920.
                _streamSizes.Set(streamType, IsRotated(settings.RotationMode)
                    ? new FrameSize(size.Height, size.Width)
                    : new FrameSize(size.Width, size.Height));
            }
        }

        public StreamTypes SelectStream()
        {
            StreamTypes maxAreaStream = FindMaxAreaStream();
            if (_targetSize.Width > WidthThreshold)
            {
                return maxAreaStream;
            }

            // If no stream is active, the first listed stream is returned. First throws on an
            // empty list.
            CalculateDistances();
            if (!_distances.Any())
            {
                return _streamTypes.First();
            }

            // For a 640x480 target, a 704x576 stream scores 64²+96² = 13312 and a 1920x1080 stream
            // scores 1280²+600² = 1998400, so 704x576 wins.
            return _distances.GetMinValueKey();
        }

        public RegionMap<FrameSize> BuildStreamRegions(List<StreamTypes> streamTypes, Guid channelId)
        {
            RegionMap<FrameSize> regions = new RegionMap<FrameSize>(default(FrameSize));
            // If no info matches the channel, every stream keeps the default FrameSize.
            CameraStreamsInfo streamsInfo = _cameraStreamsSource.GetAllStreamsInfos().FirstOrDefault(info => info.ChannelId == channelId);
            if (streamsInfo == null)
            {
                return regions;
            }

            foreach (StreamTypes streamType in streamTypes)
            {
                StreamSizeStat sizeStatistic = streamsInfo.GetStreamSize(streamType.ToVideoChannelStreamType());
                regions.Set(streamType, sizeStatistic.Size);
            }

            return regions;
        }

        private void CalculateDistances()
        {
            foreach (StreamTypes streamType in _streamTypes)
            {
                if (_streamSizes.Get(streamType) != FrameSize.Inactive)
                {
                    double widthDifference = _streamSizes.Get(streamType).Width - _targetSize.Width;
                    double heightDifference = _streamSizes.Get(streamType).Height - _targetSize.Height;
                    _distances[streamType] = widthDifference * widthDifference + heightDifference * heightDifference;
                }
            }
        }

        protected StreamTypes FindMaxAreaStream()
        {
            Dictionary<StreamTypes, double> areas = new Dictionary<StreamTypes, double>();
            foreach (StreamTypes streamType in _streamTypes)
            {
                // Unlike CalculateDistances, this does not skip inactive streams.
                areas[streamType] = _streamSizes.Get(streamType).Width * _streamSizes.Get(streamType).Height;
            }

            return areas.GetMaxValueKey();
        }

        private bool IsRotated(RotationModes rotationMode)
        {
            return rotationMode == RotationModes.By90ClockwiseDegree || rotationMode == RotationModes.By90AntiClockwiseDegree;
        }
    }
}
