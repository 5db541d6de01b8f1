using System;
using ColorTools;
using Gardalor.IpDevices;
using LocalStreamTypes = AnalystConfiguration.ChannelStreamTypes;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The server's channel (029) as 010's live proxy and PTZ handler call it: their stream names
    /// (main/live/extended video and sound, archive, motion) are the channel's streams under its
    /// names; the summary stream has none there.
    /// </summary>
    public static class RealTimeCameraChannelStreams
    {
        /// <summary>The channel's stream a 010 stream name stands for; null for one the channel has not (summary).</summary>
        public static ChannelStreamTypes? ToChannelStream(this LocalStreamTypes type)
        {
            switch (type)
            {
                case LocalStreamTypes.Main:
                case LocalStreamTypes.Live:
                case LocalStreamTypes.ExtendedHighQualityVideo:
                    return ChannelStreamTypes.MainVideo;
                case LocalStreamTypes.ExtendedLowQualityVideo:
                    return ChannelStreamTypes.AlternativeVideo;
                case LocalStreamTypes.Motion:
                case LocalStreamTypes.ServerMotionDetector:
                    return ChannelStreamTypes.MotionDetection;
                case LocalStreamTypes.Archive:
                    return ChannelStreamTypes.ArchiveVideo;
                case LocalStreamTypes.ArchiveMixedSound:
                case LocalStreamTypes.ArchiveSoundSignal:
                    return ChannelStreamTypes.ArchiveSound;
                case LocalStreamTypes.ExtendedHighQualitySound:
                    return ChannelStreamTypes.MainSound;
                case LocalStreamTypes.ExtendedLowQualitySound:
                    return ChannelStreamTypes.AlternativeSound;
                default:
                    return null;
            }
        }

        public static void DisableAutoStart(this RealTimeCameraChannel channel, LocalStreamTypes type)
        {
            var stream = type.ToChannelStream();
            if (stream != null)
                channel.DisableAutoStart(stream.Value);
        }

        public static void EnableAutoStart(this RealTimeCameraChannel channel, LocalStreamTypes type)
        {
            var stream = type.ToChannelStream();
            if (stream != null)
                channel.EnableAutoStart(stream.Value);
        }

        public static void DisableStreamType(this RealTimeCameraChannel channel, LocalStreamTypes type)
        {
            var stream = type.ToChannelStream();
            if (stream != null)
                channel.DisableStreamType(stream.Value);
        }

        public static void AttachFrameQueue(this RealTimeCameraChannel channel, LocalStreamTypes type, Guid workerId, IDataQueue<FrameRef> queue)
        {
            var stream = type.ToChannelStream() ?? throw new NotSupportedException($"Channel {channel.Name} has no {type} stream");
            channel.AttachFrameQueue(stream, workerId, queue);
        }

        public static void DetachFrameQueue(this RealTimeCameraChannel channel, LocalStreamTypes type, Guid workerId)
        {
            var stream = type.ToChannelStream();
            if (stream != null)
                channel.DetachFrameQueue(stream.Value, workerId);
        }
    }
}
