/*
 * Streams archived frames for one ArchiveSearchRequest into a work queue. The constructor opens an
 * archive search channel for the request's channel and user, registers ReceiveFrame as the
 * callback and starts playback with the request's settings. From then on, every notification that
 * carries a frame has a copy of that frame enqueued. Dispose stops and disposes the channel,
 * logging any exception instead of throwing. HasAnyData reports whether any notification other
 * than end-of-stream has arrived.
 */
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;
using ServerCore;
using System;

namespace RequestProcessors
{
    public class ArchiveStreamSession : IIdentifiedSource, IDisposable
    {
        private readonly ArchiveSearchRequest archiveFramesProviderParams;
        private readonly ColorTools.IWorkQueue<FrameRef> frameQueue;

        public IIdentified Source => archiveFramesProviderParams;

        public ArchiveStreamSession(ArchiveFramesReceiverFabric framesReceiverFabric, ArchiveSearchRequest archiveFramesProviderParams, ColorTools.IWorkQueue<FrameRef> frameQueue, bool oneOutputConnection = true)
        {
            this.archiveFramesProviderParams = archiveFramesProviderParams;
            this.frameQueue = frameQueue;
            archiveChannel = new ArchiveSearchChannel(framesReceiverFabric,
                archiveFramesProviderParams.Id, archiveFramesProviderParams.User,
                (ServerUrls)null, false);

            // The handler is registered before SetPlay, so it is already in place when playback
            // begins.
            archiveChannel.SetFramesHandler((id, message) => ReceiveFrame(message));

            // True when video is not wanted or the speed is above 4. For example, speed 8 gives
            // true, and speed 2 with video gives false.
            bool audio = !archiveFramesProviderParams.NeedVideo || archiveFramesProviderParams.PlaySpeed > 4.0;
            // Only speeds above 10 ask for key frames. At speed 8 this is false, and at speed 16
            // it is true while the audio flag above is also true.
            bool ReceiveOnlyKeyFrames = archiveFramesProviderParams.PlaySpeed > 10.0;
            int mediaType = NetworkAddressHelper.ArchiveMediaType;
            archiveChannel.SetPlay(archiveFramesProviderParams.NeedVideo, archiveFramesProviderParams.PlaySpeed, oneOutputConnection, archiveFramesProviderParams.NeedAudio, mediaType, archiveFramesProviderParams.StartDateTime, audio, ReceiveOnlyKeyFrames, false, archiveFramesProviderParams.SearchType);
        }

        public void Dispose()
        {
            try
            {
                archiveChannel.Stop();
                ((IDisposable)archiveChannel).Dispose();
                // The field is cleared after disposal. A second Dispose then fails on the null
                // channel inside the try, and that failure is only logged.
                archiveChannel = null;
            }
            catch (Exception e)
            {
                LoggerFactory.LogError(e, "ArchiveFramesProvider->Dispose");
            }
        }
        #region variables
        private ArchiveSearcher archiveChannel;

        #endregion
        #region Events
        private bool hasAnyData = false;

        public bool HasAnyData { get => hasAnyData; }

        private void ReceiveFrame(ArchiveSearchNotification message)
        {
            try
            {
                // This flag becomes true on an ordinary frame, not on an end-of-stream
                // notification.
                if (!message.EndOfStreamDateTimeUTC.HasValue)
                {
                    // Set even when the notification carries no frame, so a true value does not
                    // guarantee that anything was enqueued.
                    hasAnyData = true;
                }
                // A copy is enqueued, so the queue's consumer holds its own FrameRef separate from
                // the notification.
                if (((IFrameSearchResult)message).Frame != null)
                    frameQueue.Enqueue(((IFrameSearchResult)message).Frame.GetCopy());
            }
            catch (Exception e)
            {
                // Errors are logged here so that the callback never throws back into the archive
                // channel.
                LoggerFactory.LogError(e, "Exception in receiving frames from archive");
            }
        }

        #endregion
    }
}
