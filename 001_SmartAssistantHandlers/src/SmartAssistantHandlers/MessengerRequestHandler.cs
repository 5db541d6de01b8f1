/*
 * Answers a messenger request with a status report for this server. The request's RequestId is the
 * only value read from it. SendServerInfoAsync reads the server's configuration and id, keeps the
 * enabled channels and builds a camera statistic for each. Cameras whose connection status is
 * neither Ready nor Notinitial are reported by name as broken. The report is then sent back
 * through the bot client together with the server info and the request id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using IRtChannelsProvider = Gardalor.RealTimeFrameProviding.IRtChannelsProvider;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Monitoring;
using Gardalor.RealTimeFrameProviding;
using aXDAXIdGllOaXcuGlAAu;

namespace SmartAssistantHandlers
{
	internal class MessengerRequestHandler : IRequestProcessor
	{
		private readonly ISingleServerConfigReader _configReader;

		private readonly IRtChannelsProvider _channelsProvider;

		private readonly IMessengerBotClient _botClient;

		private readonly ServerInfoProvider _serverInfoProvider;

		private readonly MessengerBotCommon.ArchiveSettings _archiveSettings;

		internal MessengerRequestHandler(
			ISingleServerConfigReader configReader,
			ServerInfoProvider serverInfoProvider,
			IRtChannelsProvider channelsProvider,
			IMessengerBotClient botClient,
			MessengerBotCommon.ArchiveSettings archiveSettings
		)
		{
			this._configReader = configReader;
			this._channelsProvider = channelsProvider;
			this._botClient = botClient;
			this._archiveSettings = archiveSettings;
			this._serverInfoProvider = serverInfoProvider;
		}

		public async Task ProcessRequest(MessengerRequest request)
		{
			await this.SendServerInfoAsync(request.RequestId);
		}

		private async Task SendServerInfoAsync(Guid requestId)
		{
			var config = this._configReader.TryGetSingleServerConfig();
			var serverId = this._configReader.TryGetServerId();
			var serverChannels = config.Config.GetServerChannels(serverId);
			var serverInfo = this._serverInfoProvider.GetServerInfo();
			var list = new List<string>();
			// This list of enabled channels gives TotalChannelsCount. For example, with 5 enabled
			// channels, 2 of them in a status other than Ready or Notinitial, the response reports
			// 2 broken out of 5 and lists those 2 names.
			var all = serverChannels.Where(channel => channel.IsDisabled == false).ToList();
			foreach (CameraStatistic item in this.GetCameraStatistics(all))
			{
				// Notinitial is treated like Ready, so a camera that has not been initialised yet
				// is not counted as broken.
				if (item.ConnectionStatus != CameraStatus.Ready &&
				    item.ConnectionStatus != CameraStatus.Notinitial)
				{
					list.Add(item.Name);
				}
			}
			var responseMsgr = new ServerInfoResponse
			{
				ChannelsInfo = new ChannelsInfo
				{
					BrokenChannelsCount = list.Count,
					TotalChannelsCount = all.Count,
					BrokenChannelsName = list,
				},
				ServerInfo = serverInfo,
				ServerId = serverId,
				RequestId = requestId,
			};
			await this._botClient.SendServerInfo(responseMsgr);
		}

		private List<CameraStatistic> GetCameraStatistics(IEnumerable<SecChannel> channels)
		{
			var statistics = new List<CameraStatistic>();
			// A single record provider is fetched once and shared by every statistic built in the
			// loop.
			MessengerBotCommon.ArchiveRecordProvider recordProvider = this._archiveSettings.GetRecordProvider();
			foreach (SecChannel channel in channels)
			{
				// Disabled channels are skipped here too, so this method is safe to call with an
				// unfiltered channel list.
				if (channel.IsDisabled)
				{
					continue;
				}
				CameraStatistic statistic = CameraStatisticsFactory.CreateStatistic(channel, recordProvider, this._channelsProvider);
				statistics.Add(statistic);
			}
			return statistics;
		}
	}
}
