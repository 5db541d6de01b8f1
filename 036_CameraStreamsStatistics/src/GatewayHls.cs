using System;
using System.Runtime.InteropServices;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using SymeZo.Hls.FFmpeg.Interop;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Gardalor.Config;
using Gardalor.ClientServer;

namespace CameraStreamsStatistics
{
    internal partial class NativeIoBuffer
    {
        /// <summary>Hands one frame (H.264 video or sound) to the native muxer: its bytes, stream and
        /// time on the muxer's time base.</summary>
        public void WriteFrame(RawFrameWrapper frame)
        {
            var data = frame.UndecodedRefData.GetPixels();
            var pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                var streamType = frame.FrameType == FrameTypes.Sound ? HlsStreamType.Sound : HlsStreamType.Video;
                var descriptor = new StreamDescriptor(streamType, pinned.AddrOfPinnedObject(), data.Length, (int)streamType,
                    _timeMapper.Map(frame.TimeStamp, false));
                NativeHlsMuxer.HlsMuxerWriteDataPacket(_bufferPtr, ref descriptor);
            }
            finally
            {
                pinned.Free();
            }
        }
    }

    /// <summary>How an archive client reads: every frame, or key frames only.</summary>
    public enum ArchiveFrameModes
    {
        Normal,
        KeyFramesOnly
    }

    /// <summary>The frames an archive client gave at one ask.</summary>
    public class ArchiveFramesResult : IDisposable
    {
        public bool? IsEndOfArchive { get; set; }
        public FrameRef Frame { get; set; }

        public void Dispose() => Frame?.Dispose();
    }

    public partial class ArchiveStreamClient
    {
        private System.Collections.Concurrent.BlockingCollection<ArchiveFrameMessage> _pulled;

        /// <summary>
        /// The next frame of the archive playback (started at the first ask with the parameters given), waited for at most
        /// timeoutMs: IsEndOfArchive at the archive's end, no frame when none came in time.
        /// </summary>
        public ArchiveFramesResult GetNextFrames(bool isForward, double speed, bool canSkipFrames, bool withSound, ArchiveFrameModes mode, int timeoutMs,
            Guid sessionId, Gardalor.NewArchive.SearchTypes searchType, DateTime from, bool onlyKeyFrames, bool oneSequence, bool continuous)
        {
            if (_pulled == null)
            {
                _pulled = new System.Collections.Concurrent.BlockingCollection<ArchiveFrameMessage>(64);
                AddFrameHandler((channel, message) => _pulled.TryAdd(message, 60000));
                Start(isForward, speed, canSkipFrames, withSound, null, from, onlyKeyFrames, oneSequence, continuous, searchType);
            }
            if (!_pulled.TryTake(out var next, timeoutMs))
                return new ArchiveFramesResult();
            return new ArchiveFramesResult { Frame = next.CurrentFrame, IsEndOfArchive = next.ArchiveEnd != null };
        }
    }
}

namespace CameraStreamsStatistics
{
    /// <summary>The hls request signs its client in itself (the request name needs no sign-in at the server).</summary>
    internal abstract partial class VideoRequestProcessorBase
    {
        /// <summary>Credentials are given (an Authorization header, or login in the query); else 403.</summary>
        protected bool RecvAuth()
        {
            if (GetRequest().GetHeaders()["Authorization"] != null || GetParameters().ContainsKey("login"))
                return true;
            SendAccessDenied();
            return false;
        }

        protected void SendAccessDenied()
        {
            SendResponse(HttpStatusCode.Forbidden, Language.ErrorMessages.IncorrectLoginOrPassword());
        }

        /// <summary>The request goes on as this signed-in user (its rights checks read it).</summary>
        protected void SetUser(User user)
        {
            Attach(GetRequest(), GetResponse(), ClientData, user, AuthInfo);
        }

        /// <summary>A request that could not be served: logged (its answer, if any, is already sent).</summary>
        protected void ReportError(string message)
        {
            Imaging.Log.Warning(GetType().Name + ": " + message + " (" + GetRequest().GetRawUrl() + ")");
        }
    }

    /// <summary>Credentials from the query: login and password.</summary>
    internal static class AuthInfoFactory
    {
        public static AuthInfo FromParameters(Dictionary<string, string> parameters)
        {
            string login, password;
            parameters.TryGetValue("login", out login);
            parameters.TryGetValue("password", out password);
            return AuthInfo.CreateFromStrings(login, password);
        }
    }

    /// <summary>Credentials from an HTTP Basic Authorization header ("Basic base64(login:password)").</summary>
    internal static class HeaderAuthInfoFactory
    {
        public static AuthInfo FromHeader(string authorization, string userType) =>
            ServerCore.Authenticator.ParseBasicAuthorization(authorization, null) ?? AuthInfo.CreateFromStrings(null, null);
    }
}
