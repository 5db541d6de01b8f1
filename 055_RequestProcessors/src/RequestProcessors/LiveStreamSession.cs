/*
 * Subscribes a data queue to a camera's live stream for one LiveStreamRequest. The constructor
 * looks up the real-time camera channel by the request's Id and attaches the queue to the
 * requested video stream, and also to the matching sound stream when audio is wanted. Dispose
 * detaches the same streams with the same keys. Each session creates its own Guids as subscriber
 * keys, so several sessions on one camera keep separate attachments.
 */
using System;

using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    public class LiveStreamSession : IIdentifiedSource, IDisposable
    {
        /// <summary>
        /// These keys are used for both attach and detach and must stay unchanged, or
        /// DetachFrameQueue would not match the attachment.
        /// </summary>
        private readonly Guid secChannelId = Guid.NewGuid();
        private readonly Guid secChannelSoundId = Guid.NewGuid();

        private readonly LiveStreamRequest framesProviderParams;
        private RealTimeCameraChannel realTimeCameraChannel;

        public IIdentified Source => framesProviderParams;

        public LiveStreamSession(LiveStreamRequest framesProviderParams, ColorTools.IDataQueue<FrameRef> queue)
        {
            if (framesProviderParams == null)
            {
                throw new ArgumentNullException("framesProviderParams");
            }
            if (queue == null)
            {
                throw new ArgumentNullException("queue");
            }

            this.framesProviderParams = framesProviderParams;
            realTimeCameraChannel = ServerCoreAccessor.GetRealTimeCamera(framesProviderParams.Id);
            realTimeCameraChannel.AttachFrameQueue(framesProviderParams.StreamType.ToVideoChannelStreamType(), secChannelId, queue);

            if (framesProviderParams.NeedAudio)
            {
                // Sound frames go into the same queue as the video frames, so the consumer
                // receives both interleaved.
                realTimeCameraChannel.AttachFrameQueue(framesProviderParams.StreamType.ToSoundChannelStreamType(), secChannelSoundId, queue);
            }
        }

        public void Dispose()
        {
            // Because the channel is cleared after detaching, a repeated Dispose returns here and
            // does nothing.
            if (realTimeCameraChannel == null)
            {
                return;
            }
            try
            {

                // Detaching mirrors the constructor: it uses the same stream type conversions and
                // keys, and removes sound only when it was attached.
                realTimeCameraChannel.DetachFrameQueue(framesProviderParams.StreamType.ToVideoChannelStreamType(), secChannelId);
                if (framesProviderParams.NeedAudio)
                {
                    realTimeCameraChannel.DetachFrameQueue(framesProviderParams.StreamType.ToSoundChannelStreamType(), secChannelSoundId);
                }
                realTimeCameraChannel = null;
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "ArchiveFramesProvider->Dispose");
            }
        }
    }
}
