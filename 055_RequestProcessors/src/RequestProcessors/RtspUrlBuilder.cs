/*
 * Builds RTSP URLs for configured channels and refuses channels that are unknown or disabled.
 */
using System;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Base_;
using Gardalor.Config;
using Gardalor.Network;
using ServerCore;

namespace RequestProcessors
{
    class RtspUrlBuilder : Logging.IAnalyticsLifecycle
    {
        private readonly IChannelsConfigReader channelsConfigReader;

        public RtspUrlBuilder(IChannelsConfigReader channelsConfigReader)
        {
            this.channelsConfigReader = channelsConfigReader;
        }

        public string BuildRtspUrl(string host, string port, Guid channelId, bool archive)
        {
            if (!IsChannelEnabled(channelId))
            {
                throw new UnsupportedEventException(
                    $"The channel '{channelId}' doesn't exist or is disabled.");
            }
            var id = channelId.ToString().ToLower();
            var url = "rtsp://" + host + ":" + port + "/rtsp?channelid=" + id;
            if (archive)
            {
                url += "&mode=archive";
            }
            return url;
        }

        /// <summary>
        /// An id that is not in the channel configuration counts as disabled, so both cases raise
        /// the same error in BuildRtspUrl.
        /// </summary>
        private bool IsChannelEnabled(Guid channelId)
        {
            var chanel = channelsConfigReader.SecChannels.FirstOrDefault(channel => channel.Id == channelId);
            if (chanel == null)
            {
                return false;
            }
            return !chanel.IsDisabled;
        }
    }
}
