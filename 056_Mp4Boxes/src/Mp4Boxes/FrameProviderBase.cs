/*
 * Base for camera streams that turns decoded audio and video into per-channel frames and
 * notifications. Decoders are created lazily, one per channel index and media kind. Each one
 * forwards its decoded frames through the Send methods, which wrap a frame with its channel index
 * and a stream type before raising OnFrameReceived. Motion rectangles go out as channel messages
 * through RaiseNotified.
 */
using System.Collections.Generic;
using System.Windows;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace Mp4Boxes
{
    public abstract class FrameProviderBase : CameraStreamBase
    {
        /// <summary>
        /// Keyed by channel index and emptied only by _DisconnectAndFreeRoutine.
        /// </summary>
        private readonly Dictionary<int, VideoDecoder> videoDecoders = new Dictionary<int, VideoDecoder>();
        private readonly Dictionary<int, AudioDecoder> soundDecoders = new Dictionary<int, AudioDecoder>();

        protected FrameProviderBase(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
        }

        protected FrameProviderBase(ConnectionParameters connectionParameters, ArchiveSubStreamParameters archiveParameters) : base(connectionParameters, archiveParameters)
        {
        }

        protected FrameProviderBase(ConnectionParameters connectionParameters, SubStreamParameters[] subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
        }

        /// <summary>
        /// Video frames are tagged with the primary stream type, and sound frames, in
        /// SendSoundFrame, with the secondary one; the OfType variants take the type explicitly.
        /// </summary>
        protected void SendVideoFrame(int channelIndex, RawFrame frame)
        {
            OnFrameReceived(new ChannelRawFrame(channelIndex, GetPrimaryStreamType(), frame));
        }

        protected void SendVideoFrameOfType(int channelIndex, ChannelStreamTypes streamType, RawFrame frame)
        {
            OnFrameReceived(new ChannelRawFrame(channelIndex, streamType, frame));
        }

        protected void SendSoundFrame(int channelIndex, RawFrame frame)
        {
            OnFrameReceived(new ChannelRawFrame(channelIndex, GetSecondaryStreamType(), frame));
        }

        protected void SendSoundFrameOfType(int channelIndex, ChannelStreamTypes streamType, RawFrame frame)
        {
            OnFrameReceived(new ChannelRawFrame(channelIndex, streamType, frame));
        }

        protected void SendRects(int channelIndex, Rect[] rects)
        {
            // Marks the motion-detection stream as present before raising the message. ClearRects
            // does the same, but sends a CameraMetadataInfo built without rectangles.
            StreamFlags[ChannelStreamTypes.MotionDetection] = true;
            RaiseNotified(new ChannelMessage(channelIndex, new CameraStreamInfo(rects)));
        }

        protected void ClearRects(int channelIndex)
        {
            StreamFlags[ChannelStreamTypes.MotionDetection] = true;
            RaiseNotified(new ChannelMessage(channelIndex, new CameraMetadataInfo()));
        }

        protected VideoDecoder GetVideoStream(int index)
        {
            // A second call with the same index returns the cached decoder. A new decoder uses
            // FramePool, and its handler captures this index, so its frames always go out tagged
            // with the channel it was created for.
            var ChannelIndex = index;
            if (videoDecoders.TryGetValue(ChannelIndex, out var value))
            {
                return value;
            }
            value = new VideoDecoder(FramePool);
            value.FrameReceived += frame => { SendVideoFrame(ChannelIndex, frame); };
            videoDecoders.Add(ChannelIndex, value);
            return value;
        }

        protected AudioDecoder GetSoundStream(int index)
        {
            // Same pattern as GetVideoStream, with frames sent through SendSoundFrame.
            var ChannelIndex = index;
            if (soundDecoders.TryGetValue(ChannelIndex, out var value))
            {
                return value;
            }
            value = new AudioDecoder(FramePool);
            value.FrameReceived += frame => { SendSoundFrame(ChannelIndex, frame); };
            soundDecoders.Add(ChannelIndex, value);
            return value;
        }

        protected override void _DisconnectAndFreeRoutine()
        {
            // Drops the cached decoders, so the next Get call for any index builds a new decoder
            // with a new handler.
            videoDecoders.Clear();
            soundDecoders.Clear();
        }
    }
}
