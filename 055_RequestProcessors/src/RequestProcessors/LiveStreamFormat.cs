using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The video format of a running channel's stream, read from the frames it sends (for a channel whose config keeps
    /// no settings for the stream): a queue is attached to the channel until its first video frame, at most the time given.
    /// </summary>
    internal static class LiveStreamFormat
    {
        public static VideoStreamFormats? Read(Guid channelId, StreamTypes streamType, int timeoutMs)
        {
            var queue = new FrameQueueOptions(30, 30);
            try
            {
                using (new LiveStreamSession(new LiveStreamRequest(channelId, false, streamType), queue))
                {
                    for (var end = DateTime.UtcNow.AddMilliseconds(timeoutMs); DateTime.UtcNow < end;)
                    {
                        using (var frame = queue.Dequeue(200))
                        {
                            if (frame == null || !RawFramesExtensions.IsVideoFrame(frame.FrameWrapper))
                                continue;
                            if (RawFramesExtensions.IsH264(frame.FrameWrapper))
                                return VideoStreamFormats.H264;
                            if (RawFramesExtensions.IsHevc(frame.FrameWrapper))
                                return VideoStreamFormats.Hevc;
                            if (RawFramesExtensions.IsMjpeg(frame.FrameWrapper))
                                return VideoStreamFormats.MJPEG;
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MediaLog.LogError(ex, "Rtsp->LiveStreamFormat");
            }
            finally
            {
                queue.Dispose();
            }
            return null;
        }
    }
}
