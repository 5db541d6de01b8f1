/*
 * Turns the statistics that CameraStatisticsCalculator computes for a channel into a
 * RestChannelStatus. It uses the archive manager from ApiClientFactory and the real-time channels
 * provider.
 */
namespace RequestProcessors
{
    using System.Linq;

    using Gardalor;
    using Gardalor.Config;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.ClientServer.Rest.Channels.JsonObjects;

    using ServerCore;

    class ChannelStatusBuilder
    {
        readonly ApiClientFactory _connectionManger;
        readonly IRtChannelsProvider _rtChannelsManager;

        public ChannelStatusBuilder(ApiClientFactory connectionManger, IRtChannelsProvider rtChannelsManager)
        {
            _connectionManger = connectionManger;
            _rtChannelsManager = rtChannelsManager;
        }

        public RestChannelStatus BuildStatus(SecChannel channel)
        {
            // The archive manager is fetched from the factory on each call.
            ArchiveManager camConnManager = _connectionManger.GetArchiveManager();

            var statuses = CameraStatisticsCalculator.GetStatistic(channel, camConnManager, _rtChannelsManager);
            // Produces one StreamSensitivitySetting per stream type, with Sensitivity carrying
            // that stream's VideoMbps. Select is deferred, so the entries are built when the
            // result is enumerated, for example during serialization.
            var streamsStatuses = statuses.StreamsStatuses
                .Select(keyValuePair =>
                    new StreamSensitivitySetting()
                    {
                        StreamType = keyValuePair.Key,
                        IsEnabled = keyValuePair.Value.IsEnabled,
                        Sensitivity = keyValuePair.Value.VideoMbps
                    });

            // The obsolete receive rates are looked up by the Main and Alternative stream types in
            // the same statistics.
            return new RestChannelStatus
            {
                Id = statuses.Id,
                Name = statuses.Name,
                AltEnabled = statuses.AltEnabled,
                ReceiveVideoMbps = statuses.StreamsStatuses[StreamTypes.Main].VideoMbps,
                ReceiveAltVideoMbps = statuses.StreamsStatuses[StreamTypes.Alternative].VideoMbps,
                StreamsStatuses = streamsStatuses,
                WriteVideoMbps = statuses.WriteVideoMbps,
                Status = statuses.Status
            };
        }
    }
}
