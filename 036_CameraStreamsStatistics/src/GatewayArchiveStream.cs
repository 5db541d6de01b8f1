using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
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
    /// Plays a channel's archive from its server (Imaging.ServerArchive.ReadFrames: 055's ArchiveFramesRequest over the
    /// server's request port, with the client's credentials) on a thread of its own: from the time asked, forward or
    /// back, at the speed asked, key frames only when asked. Each frame goes to the handlers as it comes (or is kept
    /// for GetNextFrames); the server's end of the answer (or an error) is the archive's end (a message with ArchiveEnd).
    /// </summary>
    public partial class ArchiveStreamClient : IArchiveStreamClient
    {
        private readonly ServerArchive _archive;
        private readonly Guid _channelId;
        private readonly AuthInfo _authInfo;
        private readonly List<Action<Guid, ArchiveFrameMessage>> _handlers = new List<Action<Guid, ArchiveFrameMessage>>();
        private readonly TcpClient _client = new TcpClient();

        public ArchiveStreamClient(IArchiveProvider archiveProvider, Guid channelId, User user, object session, bool deviceArchive)
        {
            _authInfo = new AuthInfo { UserName = user?.Name, Password = user?.PassHash };
            _archive = archiveProvider.GetArchive(_authInfo);
            _channelId = channelId;
        }

        public void AddFrameHandler(Action<Guid, ArchiveFrameMessage> handler)
        {
            lock (_handlers)
                _handlers.Add(handler);
        }

        public void StartProvider(bool isReverse, double speed, bool canSkipFrames, bool withSound, VideoTypes videoType, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType)
        {
            Start(!isReverse, speed, canSkipFrames, withSound, null, from, onlyKeyFrames, oneSequence, continuous, searchType);
        }

        public void Stop()
        {
            _client.Close();
        }

        public void SetFrameHandler(Action<Guid, ArchiveFrameMessage> handler)
        {
            AddFrameHandler(handler);
        }

        public void Start(bool isForward, double speed, bool canSkipFrames, bool withSound, string format, DateTime from,
            bool onlyKeyFrames, bool oneSequence, bool continuous, SearchTypes searchType)
        {
            var receiverParams = new Gardalor.Archiving.ArchiveFramesReceiverParams(Guid.NewGuid(), _channelId, new Gardalor.Archiving.FrameLink(_channelId, from, null),
                null, Guid.NewGuid(), isForward, speed, canSkipFrames, onlyKeyFrames, onlyKeyFrames, false, searchType, true);
            new Thread(() =>
            {
                try
                {
                    _archive.ReadFrames(receiverParams, _authInfo, _client, frame => Raise(new ArchiveFrameMessage { CurrentFrame = frame }));
                }
                catch (Exception e)
                {
                    Log.Warning("Channel " + _channelId + ": no archive frames from the server: " + e.Message);
                }
                Raise(new ArchiveFrameMessage { ArchiveEnd = true });
            }) { IsBackground = true, Name = "Archive " + _channelId }.Start();
        }

        private void Raise(ArchiveFrameMessage message)
        {
            Action<Guid, ArchiveFrameMessage>[] handlers;
            lock (_handlers)
                handlers = _handlers.ToArray();
            foreach (var handler in handlers)
                handler(_channelId, message);
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
