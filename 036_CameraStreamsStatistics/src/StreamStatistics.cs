using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    /// <summary>A stream's picture size; Inactive while no frame has shown one.</summary>
    public struct FrameSize : IEquatable<FrameSize>
    {
        public static readonly FrameSize Inactive = new FrameSize(0, 0);

        public FrameSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public bool Equals(FrameSize other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is FrameSize other && Equals(other);
        public override int GetHashCode() => Width * 397 ^ Height;
        public static bool operator ==(FrameSize a, FrameSize b) => a.Equals(b);
        public static bool operator !=(FrameSize a, FrameSize b) => !a.Equals(b);
    }

    /// <summary>The last picture size seen on a stream and when.</summary>
    public struct StreamSizeStat
    {
        public StreamSizeStat(FrameSize size, DateTime time)
        {
            Size = size;
            Time = time;
        }

        public FrameSize Size { get; }
        public DateTime Time { get; }
    }

}

namespace CameraStreamsStatistics
{
    /// <summary>What the gateway measured on one stream of a channel: picture size and frames seen.</summary>
    public class StreamStatistics
    {
        private readonly object _sync = new object();
        private StreamSizeStat _size = new StreamSizeStat(FrameSize.Inactive, DateTime.MinValue);
        private bool _hasSize;

        public ChannelStreamTypes StreamType { get; }

        public StreamStatistics(ChannelStreamTypes streamType)
        {
            StreamType = streamType;
        }

        /// <summary>Takes a frame of the stream with its picture size (Inactive when the stream stopped).</summary>
        public void AddFrame(FrameSize size, DateTime time)
        {
            lock (_sync)
            {
                _size = new StreamSizeStat(size, time);
                _hasSize = true;
            }
        }

        public bool TryGetStreamSize(out StreamSizeStat size)
        {
            lock (_sync)
            {
                size = _size;
                return _hasSize;
            }
        }
    }

    /// <summary>The statistics of a channel's streams, by stream type.</summary>
    public class ChannelStatistics
    {
        private readonly Dictionary<ChannelStreamTypes, StreamStatistics> _streams = new Dictionary<ChannelStreamTypes, StreamStatistics>();

        public StreamStatistics GetOrAddStreamStatistics(ChannelStreamTypes streamType)
        {
            lock (_streams)
            {
                if (!_streams.TryGetValue(streamType, out var statistics))
                    _streams[streamType] = statistics = new StreamStatistics(streamType);
                return statistics;
            }
        }

        public bool TryGetStreamStatistics(ChannelStreamTypes streamType, out StreamStatistics statistics)
        {
            lock (_streams)
                return _streams.TryGetValue(streamType, out statistics);
        }
    }
    /// <summary>The streams the gateway knows of one camera, with their statistics.</summary>
    public partial class CameraStreamsInfo
    {
        public CameraStreamsInfo(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }
        public ChannelStatistics ChannelStatistics { get; } = new ChannelStatistics();
    }

    /// <summary>The cameras' streams as the gateway receives them: their statistics, once started.</summary>
    public abstract class CameraStreamsSource
    {
        public abstract IEnumerable<CameraStreamsInfo> GetAllStreamsInfos();
        public abstract void Start();
    }
}

namespace CameraStreamsStatistics
{
    public partial class CameraStreamsInfo
    {
        /// <summary>The size last measured of a stream of the camera (Inactive before any).</summary>
        public StreamSizeStat GetStreamSize(Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            StreamStatistics statistics;
            StreamSizeStat size;
            if (ChannelStatistics.TryGetStreamStatistics(streamType, out statistics) && statistics.TryGetStreamSize(out size))
                return size;
            return new StreamSizeStat(FrameSize.Inactive, DateTime.MinValue);
        }
    }
}
