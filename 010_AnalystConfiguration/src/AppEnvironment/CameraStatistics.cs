using Gardalor.ClientServer.RemoteClientControl;
using System;
using Gardalor.Monitoring;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CameraStatistics
    {
        /// <summary>
        /// One camera as monitoring sees it: connected while a live channel runs for it on this
        /// server, recording while that channel writes the archive.
        /// </summary>
        public static CameraStatistic GetStatistic(Gardalor.Config.SecChannel secChannel, Dictionary<Guid, Gardalor.RealTimeFrameProviding.RealTimeCameraChannel> channelInfo, Gardalor.RealTimeFrameProviding.IRtChannelsProvider _channelsProvider)
        {
            Gardalor.RealTimeFrameProviding.RealTimeCameraChannel channel;
            if (!channelInfo.TryGetValue(secChannel.Id, out channel) && _channelsProvider != null)
                channel = _channelsProvider.GetRealTimeCameraChannel(secChannel.Id);
            return new CameraStatistic
            {
                Id = secChannel.Id,
                Name = secChannel.Name,
                IsConnected = channel != null,
                IsRecording = channel?.State != null && channel.State.ArchiveRec
            };
        }
    }
}
