using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Decoders.Decoders.Video.Common;

namespace Contracts
{
    /// <summary>A synchronous subscription: the newest decoded frame, taken or waited for by the reader.</summary>
    public interface FrameChannel : IDisposable
    {
        DecodedFrame TakeLatestFrame(bool remove = true);

        DecodedFrame WaitForFrame(int timeoutMs);
    }

    /// <summary>Keeps a referenced copy of the last object set; readers get copies of their own.</summary>
    public class ObjectKeeper<T> where T : class, IReferencedData
    {
        private T current;

        public ObjectKeeper(T initial)
        {
            current = initial;
        }

        public void SetObject(T value)
        {
            T copy = (T)value?.CreateReferencedCopy();
            T old;
            lock (this)
            {
                old = current;
                current = copy;
            }
            old?.Dispose();
        }

        public void ClearObject() => SetObject(null);

        /// <summary>A copy the caller disposes, or null when nothing is kept.</summary>
        public T GetObjectCopy()
        {
            lock (this)
                return (T)current?.CreateReferencedCopy();
        }
    }

    /// <summary>The decoded sizes of a camera's streams.</summary>
    public interface CameraStreamsInfoService
    {
        IEnumerable<CameraStreamsInfo> GetStreamsInfo();
    }

    public class CameraStreamsInfo
    {
        private readonly Dictionary<Gardalor.IpDevices.ChannelStreamTypes, StreamSizeInfo> sizes = new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, StreamSizeInfo>();

        public CameraStreamsInfo(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }

        public void SetStreamSize(Gardalor.IpDevices.ChannelStreamTypes streamType, BufferContracts.FrameSize size)
        {
            sizes[streamType] = new StreamSizeInfo(size);
        }

        public StreamSizeInfo GetStreamSize(Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            return sizes.TryGetValue(streamType, out var size) ? size : new StreamSizeInfo(BufferContracts.FrameSize.Empty);
        }
    }

    public class StreamSizeInfo
    {
        public StreamSizeInfo(BufferContracts.FrameSize size)
        {
            Size = size;
        }

        public BufferContracts.FrameSize Size { get; }
    }

    /// <summary>How pictures are rendered on this computer (GPU decoding, DXVA copy-back).</summary>
    public interface ChannelDescriptor
    {
        bool UsingHardwareAcceleration();

        bool UsingDxvaCopyNative();
    }

    /// <summary>Where a decoded picture lives: in memory or on a DXVA surface.</summary>
    public enum VideoSurfaceFormats
    {
        Memory = 0,
        Dxva = 1,
    }

    /// <summary>What a GPU decoding session is asked about a stream.</summary>
    public class FrameInfo
    {
        public bool IsOffscreenRendering;
        public VideoSurfaceFormats Format;
        public StreamTypes PixelFormat;
    }

    /// <summary>A subscriber's GPU decoding session.</summary>
    public interface IDecoderSession : IDisposable
    {
    }
}

namespace FrameDecoding
{
    public static class FrameSizeExtensions
    {
        public static bool HasEmptySize(this BufferContracts.FrameSize size) => size.Width <= 0 || size.Height <= 0;
    }
}

namespace FrameDecoding
{
    /// <summary>
    /// Raw frames queued for decoding. A dependent frame is useless without the frames before it, so
    /// when the queue is full it drops the oldest frames up to the next independent one (or all of
    /// them); frames older than the maximum age are dropped when read.
    /// </summary>
    public class DependentFrameQueue
    {
        private readonly LinkedList<Entry> frames = new LinkedList<Entry>();
        private readonly int capacity;
        private readonly int maxAgeMs;
        private readonly bool dropAllOnOverflow;
        private readonly SemaphoreSlim available = new SemaphoreSlim(0);

        private struct Entry
        {
            public FrameRef Frame;
            public DateTime Queued;
        }

        public DependentFrameQueue(int capacity, int maxAgeMs, bool dropAllOnOverflow)
        {
            this.capacity = capacity;
            this.maxAgeMs = maxAgeMs;
            this.dropAllOnOverflow = dropAllOnOverflow;
        }

        public int Count
        {
            get { lock (frames) return frames.Count; }
        }

        /// <summary>A null frame wakes a reader (Dequeue then gives null).</summary>
        public void Enqueue(FrameRef frame)
        {
            lock (frames)
            {
                if (frames.Count >= capacity)
                {
                    do
                    {
                        frames.First.Value.Frame?.Dispose();
                        frames.RemoveFirst();
                    } while (frames.Count > 0 && (dropAllOnOverflow || IsDependent(frames.First.Value.Frame)));
                }
                frames.AddLast(new Entry { Frame = frame, Queued = DateTime.UtcNow });
            }
            available.Release();
        }

        /// <summary>The oldest frame, or null when none comes within the timeout.</summary>
        public FrameRef Dequeue(int timeoutMs)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                int left = timeoutMs - (int)clock.ElapsedMilliseconds;
                if (left < 0 || !available.Wait(left))
                    return null;
                lock (frames)
                {
                    if (frames.Count == 0)
                        continue;
                    Entry entry = frames.First.Value;
                    frames.RemoveFirst();
                    if (entry.Frame != null && (DateTime.UtcNow - entry.Queued).TotalMilliseconds > maxAgeMs)
                    {
                        entry.Frame.Dispose();
                        continue;
                    }
                    return entry.Frame;
                }
            }
        }

        public void Clear()
        {
            lock (frames)
            {
                foreach (Entry entry in frames)
                    entry.Frame?.Dispose();
                frames.Clear();
            }
        }

        private static bool IsDependent(FrameRef frame)
        {
            return frame?.FrameWrapper != null && frame.FrameWrapper.IsDependentFrame();
        }
    }
}

namespace SupportServices
{
    /// <summary>
    /// Spreads decoding over time: it keeps the arrivals of the last second (at most capacity of
    /// them), and lets a decoding pass when 1000 / rate ms have gone by since the last one, the rate
    /// being the arrival rate held between minFps and maxFps, but never sooner than minIntervalMs.
    /// </summary>
    public class SlidingFpsLimiter<T> where T : class, IReferencedData
    {
        private readonly Queue<KeyValuePair<DateTime, T>> arrivals = new Queue<KeyValuePair<DateTime, T>>();
        private readonly int capacity;
        private readonly int minFps;
        private readonly int maxFps;
        private readonly int minIntervalMs;
        private DateTime lastPass = DateTime.MinValue;

        public SlidingFpsLimiter(int capacity, int minFps, int maxFps, int minIntervalMs)
        {
            this.capacity = capacity;
            this.minFps = minFps;
            this.maxFps = maxFps;
            this.minIntervalMs = minIntervalMs;
        }

        public void Add(DateTime time, T data)
        {
            lock (arrivals)
            {
                arrivals.Enqueue(new KeyValuePair<DateTime, T>(time, data));
                while (arrivals.Count > capacity)
                    arrivals.Dequeue().Value?.Dispose();
            }
        }

        public bool CanPass(DateTime now)
        {
            lock (arrivals)
            {
                int rate = Math.Max(minFps, Math.Min(maxFps, arrivals.Count));
                double interval = Math.Max(minIntervalMs, 1000.0 / rate);
                if ((now - lastPass).TotalMilliseconds < interval)
                    return false;
                lastPass = now;
                return true;
            }
        }

        /// <summary>Takes out one arrival older than a second, or gives null when there is none.</summary>
        public T RemoveExpired(DateTime now)
        {
            lock (arrivals)
            {
                if (arrivals.Count == 0 || (now - arrivals.Peek().Key).TotalSeconds <= 1)
                    return null;
                T data = arrivals.Dequeue().Value;
                data?.Dispose();
                return data ?? (T)(IReferencedData)NoData.Instance;
            }
        }

        private sealed class NoData : IReferencedData
        {
            public static readonly NoData Instance = new NoData();
            public IReferencedData CreateReferencedCopy() => this;
            public void Dispose() { }
        }
    }
}

namespace FrameDecoding
{
    partial class Mpeg4VideoDecoder
    {
        /// <summary>FFmpeg's MPEG-4 decoder, used once the IPP decoder gave up on the stream.</summary>
        private FfmpegVariantDecoder fallbackDecoder;

        public override DecodeStatus DecodeMain(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
        {
            if (fallbackDecoder == null)
                fallbackDecoder = new FfmpegVariantDecoder(McPixelFormats.YUV420P, IppScaleQuality.ippCubic, BufferContracts.FrameSize.Empty);
            if (!fallbackDecoder.IsInitialized())
                fallbackDecoder.Init(GetSpecInitData());
            return fallbackDecoder.DecodeMain(frame, parameters, ref request);
        }

        /// <summary>The IPP decoder decodes key and other frames alike.</summary>
        public override DecodeStatus DecodeAlternative(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
        {
            return DecodeWithPrimary(frame, parameters, ref request);
        }

        public override DecodeStatus DecodeWithSecondary2(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
        {
            return DecodeWithPrimary(frame, parameters, ref request);
        }
    }
}
