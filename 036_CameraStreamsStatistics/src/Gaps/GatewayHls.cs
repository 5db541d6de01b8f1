using System;
using System.Runtime.InteropServices;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using SymeZo.Hls.FFmpeg.Interop;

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
        public ArchiveFramesResult GetNextFrames(bool isForward, double speed, bool canSkipFrames, bool withSound, ArchiveFrameModes mode, int timeoutMs,
            Guid sessionId, Gardalor.NewArchive.SearchTypes searchType, DateTime from, bool onlyKeyFrames, bool oneSequence, bool continuous)
        {
            throw new NotSupportedException("Archive playback through the gateway is not built");
        }
    }
}
