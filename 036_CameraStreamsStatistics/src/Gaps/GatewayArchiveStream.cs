using System;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Imaging;

namespace CameraStreamsStatistics
{
    /// <summary>The form an archive client hands the archive's frames in.</summary>
    public enum VideoTypes
    {
        Mts
    }

    /// <summary>One message of an archive playback: a frame, and whether it begins a new sequence.</summary>
    public class ArchiveFrameMessage
    {
        public DateTime? BeginNewSequenceInfo { get; set; }
        public FrameRef CurrentFrame { get; set; }
        /// <summary>Set on the message that ends the archive (the mobile stream's form; Frame is CurrentFrame).</summary>
        public object ArchiveEnd { get; set; }
        public FrameRef Frame => CurrentFrame;
    }

    /// <summary>The content types a streamed answer (and an archive client's frames) take.</summary>
    internal static class ResponseFormats
    {
        public const string MultipartWithContentType = ContentTypes.MultipartMixedReplace;
        public const string Jpeg = "image/jpeg";
    }

    /// <summary>A channel's archive playback through the gateway.</summary>
    public interface IArchiveStreamClient : IDisposable
    {
        void AddFrameHandler(Action<Guid, ArchiveFrameMessage> handler);
        void StartProvider(bool isReverse, double speed, bool canSkipFrames, bool withSound, VideoTypes videoType, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType);
        void Stop();

        /// <summary>The mobile stream's forms of AddFrameHandler and StartProvider (frames asked in a response format).</summary>
        void SetFrameHandler(Action<Guid, ArchiveFrameMessage> handler);
        void Start(bool isForward, double speed, bool canSkipFrames, bool withSound, string format, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType);
    }

    /// <summary>
    /// Would play a channel's archive from its server (055's ArchiveFramesRequest over the request port).
    /// That client is not built: archive playback through the gateway is refused here, as the video and
    /// flv requests refuse it (ArchiveFrameFeeder).
    /// </summary>
    public partial class ArchiveStreamClient : IArchiveStreamClient
    {
        public ArchiveStreamClient(IArchiveProvider archiveProvider, Guid channelId, User user, object session, bool deviceArchive)
        {
            throw new NotSupportedException("Archive playback through the gateway is not built");
        }

        public void AddFrameHandler(Action<Guid, ArchiveFrameMessage> handler)
        {
        }

        public void StartProvider(bool isReverse, double speed, bool canSkipFrames, bool withSound, VideoTypes videoType, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType)
        {
        }

        public void Stop()
        {
        }

        public void SetFrameHandler(Action<Guid, ArchiveFrameMessage> handler)
        {
        }

        public void Start(bool isForward, double speed, bool canSkipFrames, bool withSound, string format, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType)
        {
        }

        public void Dispose()
        {
        }
    }
}
