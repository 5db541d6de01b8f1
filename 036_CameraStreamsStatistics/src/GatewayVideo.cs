using System;
using System.IO;
using System.Linq;
using System.Text;
using Gardalor;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Imaging;

namespace Frames2
{
    /// <summary>Makes the converters the video processor turns a channel's frames with.</summary>
    public class FrameSourceFactory : PipelineHost.IStreamHost
    {
        public IFrameConverter CreateFrameConverter() => new SoundPassConverter();

        /// <summary>The decoder and JPEG encoder of one frame pipeline (site, mobile).</summary>
        public CameraStreamsStatistics.FramePictureCoder CreatePictureCoder() => new CameraStreamsStatistics.FramePictureCoder();
    }

    public interface IFrameConverter : IDisposable
    {
        EventStreamChunk ConvertSound(FrameRef frame);

        /// <summary>The sound frame in the asked codec (Undefined: as it came), or null where it can't be.</summary>
        EventStreamChunk ConvertSound(FrameRef frame, FrameEncodingFormats format);
    }

    /// <summary>The video stream labels every sound part "audio, PCMU": G.711 mu-law sound goes out as it
    /// came, other sound codecs are not converted (null: the part is skipped).</summary>
    internal class SoundPassConverter : IFrameConverter
    {
        public EventStreamChunk ConvertSound(FrameRef frame)
        {
            var wrapper = frame?.FrameWrapper;
            return wrapper != null && wrapper.EncodingFormat == FrameEncodingFormats.G711U ? wrapper.UndecodedRefData : null;
        }

        public EventStreamChunk ConvertSound(FrameRef frame, FrameEncodingFormats format)
        {
            var wrapper = frame?.FrameWrapper;
            if (wrapper == null)
                return null;
            return format == FrameEncodingFormats.Undefined || format == wrapper.EncodingFormat ? wrapper.UndecodedRefData : null;
        }

        public void Dispose()
        {
        }
    }
}

namespace CameraStreamsStatistics
{
    /// <summary>What the video and flv processors ask the archive for.</summary>
    internal class ArchiveSearchQuery
    {
        public ArchiveSearchQuery(Guid channelId, DateTime startTime, Gardalor.Config.User user, double speed, bool isForward, bool withSound, SearchTypes searchType)
        {
            ChannelId = channelId;
            StartTime = startTime;
            User = user;
            Speed = speed;
            IsForward = isForward;
            SearchType = searchType;
        }

        public Guid ChannelId { get; }
        public DateTime StartTime { get; }
        public Gardalor.Config.User User { get; }
        public double Speed { get; }
        public bool IsForward { get; }
        public SearchTypes SearchType { get; }
    }

    /// <summary>Feeds the archive's frames of a query (the gateway's archive client, ArchiveStreamClient) into the request's queue
    /// until the archive's end.</summary>
    internal class ArchiveFrameFeeder : IDisposable
    {
        private readonly ArchiveStreamClient _client;
        private volatile bool _finished;

        public ArchiveFrameFeeder(IArchiveProvider archiveProvider, ArchiveSearchQuery query, FrameQueue queue, bool withSound)
        {
            _client = new ArchiveStreamClient(archiveProvider, query.ChannelId, query.User, null, false);
            _client.AddFrameHandler((channel, message) =>
            {
                if (message.CurrentFrame != null)
                    queue.Enqueue(message.CurrentFrame);
                _finished |= message.ArchiveEnd != null;
            });
            _client.StartProvider(!query.IsForward, query.Speed, true, withSound, VideoTypes.Mts, query.StartTime, false, false, false, query.SearchType);
        }

        public bool IsFinished() => _finished;

        public void Dispose() => _client.Dispose();
    }

    /// <summary>A part's bytes as one array segment.</summary>
    internal static class BufferSegmentFactory
    {
        public static BufferSegment Wrap(byte[] bytes) => new BufferSegment(bytes);
    }

    internal class BufferSegment
    {
        private readonly byte[] bytes;
        public BufferSegment(byte[] bytes) { this.bytes = bytes; }
        public byte[] GetArray() => bytes;
        public int GetOffset() => 0;
        public int GetCount() => bytes.Length;
    }

    /// <summary>A codec's init data (SPS/PPS/VPS) as a part header value: base64.</summary>
    internal static class CodecDataFormatter
    {
        public static string Format(byte[] data) => data == null ? string.Empty : Convert.ToBase64String(data);
    }

    /// <summary>A frame's kind and codec, read from its encoding format.</summary>
    internal static class GatewayFrameExtensions
    {
        public static bool IsSoundFrame(this RawFrameWrapper frame) => frame.FrameType == FrameTypes.Sound;
        public static bool IsH264(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.H264_I || frame.EncodingFormat == FrameEncodingFormats.H264_P || frame.EncodingFormat == FrameEncodingFormats.H264_B;
        public static bool IsHevc(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.HevcI || frame.EncodingFormat == FrameEncodingFormats.HevcP || frame.EncodingFormat == FrameEncodingFormats.HevcB;
        public static bool IsMpeg4(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.MPEG4_I || frame.EncodingFormat == FrameEncodingFormats.MPEG4_P;
        public static bool IsMxPeg(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.MxPegI || frame.EncodingFormat == FrameEncodingFormats.MxPegP;
        public static bool IsIFrame(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.H264_I || frame.EncodingFormat == FrameEncodingFormats.HevcI || frame.EncodingFormat == FrameEncodingFormats.MPEG4_I || frame.EncodingFormat == FrameEncodingFormats.MxPegI || frame.EncodingFormat == FrameEncodingFormats.MJPEG;
        public static bool IsPFrame(this RawFrameWrapper frame) => frame.EncodingFormat == FrameEncodingFormats.H264_P || frame.EncodingFormat == FrameEncodingFormats.HevcP || frame.EncodingFormat == FrameEncodingFormats.MPEG4_P || frame.EncodingFormat == FrameEncodingFormats.MxPegP;

    }
}

namespace CameraStreamsStatistics
{
    internal abstract partial class VideoRequestProcessorBase
    {
        /// <summary>A text part of the multipart stream (the closing "End of archive" message).</summary>
        protected static byte[] CreateTextPart(string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            var header = DateParser.BuildPartHeader("text/plain", body.Length, DateTime.UtcNow);
            return header.Concat(body).ToArray();
        }

        /// <summary>
        /// A required time parameter in the server's form, dd.MM.yyyy H:mm:ss[.fff] UTC (as 055's RequestParameters reads
        /// starttime); missing or malformed: 400 and false.
        /// </summary>
        protected bool GetRequiredDateTimeValue(string name, ref DateTime value)
        {
            string text;
            if (!RequestParameters.TryGetValue(name, out text) || !DateTime.TryParseExact(text, new[] { "dd.MM.yyyy H:mm:ss.fff", "dd.MM.yyyy H:mm:ss" },
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out value))
            {
                SendError("Parsing \"" + name + "\" parameter is failed");
                return false;
            }
            return true;
        }
    }

    /// <summary>Whether the gateway passes sound on at all; a channel's own sound switch (IsSoundOn of its
    /// config) turns its sound streams off in RtChannelsProvider.</summary>
    internal static class SoundManager
    {
        public static bool IsSoundOn => true;
    }

    /// <summary>The gateway reads no licence edition: no licence counts as unlimited, the group and rights
    /// checks always apply.</summary>
    internal static class LicenseChecker
    {
        public static bool IsUnlimited() => false;
    }
}

namespace Imaging
{

    public interface IMacroscopSdk
    {
        MemoryManager MemoryManager { get; }
    }

    internal class MachineSdk : IMacroscopSdk
    {
        public MemoryManager MemoryManager { get; } = new MemoryManager();
    }

    public class ServerResourceInfo
    {
        public long TotalPhYs;
        public long AvailPhYs;
    }

    /// <summary>This machine's physical memory from /proc/meminfo (MemTotal, MemAvailable); -1 where it
    /// can't be read (the memory check is then skipped).</summary>
    public class MemoryManager
    {
        public ServerResourceInfo GetMemoryStatus()
        {
            var info = new ServerResourceInfo { TotalPhYs = -1, AvailPhYs = -1 };
            try
            {
                foreach (var line in File.ReadAllLines("/proc/meminfo"))
                {
                    var fields = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length < 2)
                        continue;
                    if (fields[0] == "MemTotal")
                        info.TotalPhYs = long.Parse(fields[1]) * 1024;
                    else if (fields[0] == "MemAvailable")
                        info.AvailPhYs = long.Parse(fields[1]) * 1024;
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is FormatException)
            {
            }
            return info;
        }
    }

    /// <summary>The RAM this program uses, in MB (its working set).</summary>
    public class RamManager
    {
        public int MacroscopRam => (int)(System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024 / 1024);
    }
}
