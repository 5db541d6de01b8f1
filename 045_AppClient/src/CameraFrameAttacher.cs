/*
 * Attaches one shared frame queue to the real-time camera channels that have constant stream
 * receiving enabled, and detaches it again on Dispose. AttachStreamsToCameras reads each such
 * channel's enabled stream types and maps them to video channel stream types, and also to sound
 * ones when the channel's sound is on. BindChannelStreamType then attaches the queue for each type
 * not yet attached under this instance's worker id. Dispose detaches that worker id from every
 * channel before it disposes the queue. Errors in either pass are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using CommonTools.DataQueue;
using ServerCore;

namespace App.Client
{
    internal class CameraFrameAttacher : IDisposable
    {
        /// <summary>
        /// Generated once per instance; the attach check, the attach itself and the full detach all
        /// use it.
        /// </summary>
        private readonly Guid m_streamingWorkerId = Guid.NewGuid();

        private readonly IRtChannelsController m_rtChannelsController;
        private readonly ICameraStreamSettingsProvider m_cameraStreamSettingsProvider;
        /// <summary>
        /// One queue is shared by every channel and stream type this instance attaches to.
        /// </summary>
        private readonly DataQueue<FrameRef> m_allChannelFramesByStreamHandler = new DataQueue<FrameRef>(1, false, false);

        public CameraFrameAttacher(IRtChannelsController rtChannelsController, IChannelsConfigReader channelsConfigReader)
        {
            m_rtChannelsController = rtChannelsController;
            m_cameraStreamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
        }

        public void Dispose()
        {
            // Channels are detached before the queue is disposed, so no channel is left attached
            // to a disposed queue.
            DetachStreamsFromCameras();
            m_allChannelFramesByStreamHandler.Dispose();
        }

        public void AttachStreamsToCameras()
        {
            // Any exception stops the loop, so the remaining channels stay unattached until the
            // next call; it is only logged.
            try
            {
                var allRealTimeCameraChannels = m_rtChannelsController.GetAllRealTimeCameraChannels();

                foreach (var channel in allRealTimeCameraChannels)
                {
                    // Channels without constant stream receiving are skipped entirely.
                    if (channel.ChDef.IsConstantReceivingStreamsEnabled)
                    {
                        var streamTypes = m_cameraStreamSettingsProvider.GetEnabledStreamTypes(channel.ChDef.Id);

                        // The Select is lazy, so streamTypes is enumerated again for the video
                        // types and for the sound types.
                        var channelStreamTypes = streamTypes.Select(x => x.ToVideoChannelStreamType());
                        BindChannelStreamType(channel, channelStreamTypes);

                        if (channel.ChDef.IsSoundOn)
                        {
                            // Sound types come from the same enabled stream types as the video
                            // types, so sound follows the video selection.
                            var soundStreamTypes = streamTypes.Select(x => x.ToSoundChannelStreamType());
                            BindChannelStreamType(channel, soundStreamTypes);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception, "Error when receiving streams from cameras (F1643EEE-DD67-43D6-BF3C-DD69E5C7F6F9)");
            }
        }

        private void BindChannelStreamType(RealTimeCameraChannel channel, IEnumerable<Gardalor.IpDevices.ChannelStreamTypes> types)
        {
            foreach (var type in types)
            {
                // This check makes repeated AttachStreamsToCameras calls add nothing for types
                // already attached under this worker id.
                if (!channel.IsAttachedToFrames(type, m_streamingWorkerId))
                {
                    channel.AttachFrameQueue(type, m_streamingWorkerId, m_allChannelFramesByStreamHandler);
                }
            }
        }

        private void DetachStreamsFromCameras()
        {
            try
            {
                var allRealTimeCameraChannels = m_rtChannelsController.GetAllRealTimeCameraChannels();
                foreach (var realTimeCameraChannel in allRealTimeCameraChannels)
                {
                    // One call per channel removes every stream type attached under this worker
                    // id.
                    realTimeCameraChannel.FullDetachFrameQueue(m_streamingWorkerId);
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception, "Error stopping streaming from cameras (F1643EEE-DD67-43D6-BF3C-DD69E5C7F6F9)");
            }
        }
    }
}
