/*
 * Answers a GetStreamsStatistics command by asking the statistics provider for the requested
 * cameras under the connection's auth info, serializing the result to UTF-8 JSON and sending it
 * back as a Result response. When the provider returns null, a placeholder list with every camera
 * marked Waiting is sent instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer.Dto;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.Network.WebSockets.Dto;
using ServerCore;
namespace RequestProcessors
{
    [CommandHandler(CommandType.GetStreamsStatistics)]
    [SuppressMessage("ReSharper", "Java.Indexers.JavaStyleIndexerUsageInspection")]
    internal class StreamsStatisticsCommandProcessor : BaseCommandProcessor<GetStreamsStatisticsCommand>
    {
        private readonly ICameraStatisticsProvider statisticsProvider;
        private readonly IChannelsConfigReader channelsConfigReader;

        public StreamsStatisticsCommandProcessor(CommandContext commandContext, ClientResponder clientResponder, ICameraStatisticsProvider statisticsProvider, IChannelsConfigReader channelsConfigReader)
            : base(commandContext, clientResponder)
        {
            this.statisticsProvider = statisticsProvider;
            this.channelsConfigReader = channelsConfigReader;
        }


        protected override async Task ProcessCommandAsync(GetStreamsStatisticsCommand c)
        {
            var cameraIds = c.Parameters.CamerasIds;
            var data = await statisticsProvider.GetCameraStatisticsAsync(cameraIds, ConnectionController.GetAuthInfo());
            // A null from the provider falls back to the Waiting placeholders instead of sending
            // an empty result.
            var result = data == null ? BuildStatistics(cameraIds) : new StreamsStatisticsResult(data);
            var json = JsonHelper.ToJson(result);
            var bytes = Encoding.UTF8.GetBytes(json);
            // Echoes the incoming command's request id and command type in the response.
            var resultMessage = new CommandResponse(c.RequestId, c.CommandType, MessageCode.Result, bytes);
            await ConnectionController.SendMessage(resultMessage);
        }

        private StreamsStatisticsResult BuildStatistics(List<Guid> selectedChannelIds)
        {
            // A null id list means all configured channels that are not disabled.
            if (selectedChannelIds == null)
            {
                selectedChannelIds = channelsConfigReader.SecChannels.Where(channel => !channel.IsDisabled).Select(channel => channel.Id).ToList();
            }

            // One Waiting entry per id, in the order given; duplicate ids give duplicate entries.
            var result = new StreamsStatisticsResult(selectedChannelIds.Select(cameraId => new CameraStatisticsDto(cameraId, StreamsStatisticsStatus.Waiting, null)).ToList());

            return result;
        }
    }
}
