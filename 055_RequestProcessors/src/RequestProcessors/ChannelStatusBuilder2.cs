/*
 * Builds the status list for the locally configured channels. Each enabled channel gets a
 * sequential number and a two-state status taken from its camera connection statistics.
 */
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.DortevikHttpApi;
using Gardalor.Config;
using Gardalor.Monitoring;
using Gardalor.RealTimeFrameProviding;

using CameraStatus = ServerCore.CameraStatus;
namespace RequestProcessors
{
    class ChannelStatusBuilder2
    {
        private readonly IRtChannelsProvider channelsProvider;
        private readonly List<SecChannel> channels;

        public ChannelStatusBuilder2(IRtChannelsProvider channelsProvider, List<SecChannel> channels)
        {
            this.channelsProvider = channelsProvider;
            this.channels = channels;
        }

        public IEnumerable<RealTimeChannelWithStatusInfo> BuildChannelStatuses()
        {
            var statuses = new List<RealTimeChannelWithStatusInfo>();
            var number = 0;
            // Disabled channels are skipped without using up a number, so enabled A, disabled B
            // and enabled C get 0 and 1.
            foreach (var channel in channels.Where(c => !c.IsDisabled))
            {
                // Only the ConnectionStatus of the statistics is used; any value other than Online
                // or WasOnline ends up as status 1.
                var connectionStatus = CameraStatisticsCalculator.GetStatistic(channel, null, channelsProvider).ConnectionStatus;
                // Online (or was) is Working (0); ChannelStatus 1 is SignalLost.
                var status = (ChannelStatus)(connectionStatus == CameraStatus.WasOnline ||
                                        connectionStatus == CameraStatus.Online
                                            ? 0
                                            : 1);
                var info = new RealTimeChannelWithStatusInfo
                            {
                                ChannelId = channel.Id, ChannelNumber = number, ChannelStatus = status
                            };
                statuses.Add(info);
                number++;
            }
            return statuses;
        }
    }
}
