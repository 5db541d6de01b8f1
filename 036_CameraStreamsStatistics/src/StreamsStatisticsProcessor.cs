/*
 * Answers the authenticated "streamsstatistics" raw request with per-camera stream statistics as
 * JSON, or 400 when the body cannot be parsed. ProcessRequest narrows the requested camera IDs to
 * enabled channels on this server. It then builds one entry per remaining ID from the
 * CameraStreamsSource snapshot. A camera without stream info is reported as Waiting; otherwise it
 * is Ready, with one entry per archive-role stream type plus the live stream type. Each stream
 * entry is Waiting when it has no statistics or its size is FrameSize.Inactive, and Ready
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Dto;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.IpDevices.Util;
using Gardalor.RealTimeFrameProviding.Statistics;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
	[RawRequestProcessorRegInfo(NeedAuth = true, RequestName = "streamsstatistics", RequestProcessorType = typeof(StreamsStatisticsProcessor))]
	public class StreamsStatisticsProcessor : DateParser
	{
		private readonly CameraStreamsSource _channelsStatisticsWrapper;
		private readonly IChannelsConfigReader _channelsConfigReader;
		private readonly ICameraStreamSettingsProvider _cameraStreamSettingsProvider;


		public StreamsStatisticsProcessor(CameraStreamsSource channelsStatisticsWrapper, IChannelsConfigReader channelsConfigReader)
		{
			_cameraStreamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
			_channelsStatisticsWrapper = channelsStatisticsWrapper;
			_channelsConfigReader = channelsConfigReader;
		}


		public override void ProcessRequest()
		{
			if (!TryParseRequest(out var multiServerStreamsStatisticsRequest))
			{
				WriteResponse(HttpStatusCode.BadRequest, "Could not parse request body");
				return;
			}

			var cameraIds = GetCamerasIdsToTakeStatisticsFor(multiServerStreamsStatisticsRequest);
			var cameraStreamStatistics = TakeStatistics(cameraIds);

			var statisticsResponse = new CamerasStreamsStatisticsResponse(cameraStreamStatistics);
			var responseString = JsonHelper.Serialize(statisticsResponse);
			WriteResponse(HttpStatusCode.OK, responseString);
		}
		

		/// <summary>
		/// Any failure while reading or deserializing the body, not just malformed JSON, yields
		/// false, which ProcessRequest turns into 400.
		/// </summary>
		private bool TryParseRequest(out MultiServerStreamsStatisticsRequest request)
		{
			try
			{
				string requestContent;
				using (var sr = new StreamReader(GetContext().GetInputStream(), Encoding.UTF8))
					requestContent = sr.ReadToEnd();

				request = JsonHelper.Deserialize<MultiServerStreamsStatisticsRequest>(requestContent);
				return true;
			}
			catch (Exception)
			{
				request = null;
				return false;
			}
		}

		/// <summary>
		/// A null CamerasIds selects every enabled camera. Otherwise the requested IDs are kept in
		/// request order, dropping unknown or disabled ones and keeping duplicates; for example,
		/// [A, X, A] with X disabled gives [A, A]. In that case the result is a deferred Where
		/// query that runs again each time TakeStatistics enumerates it.
		/// </summary>
		private IEnumerable<Guid> GetCamerasIdsToTakeStatisticsFor(MultiServerStreamsStatisticsRequest request)
		{
			var camerasIdsOnServer = new HashSet<Guid>(
				_channelsConfigReader.SecChannels
					.Where(secChannel => !secChannel.IsDisabled)
					.Select(camera => camera.Id));

			var camerasIds = request.CamerasIds == null
				? camerasIdsOnServer
				: request.CamerasIds.Where(cameraId => camerasIdsOnServer.Contains(cameraId));

			return camerasIds;
		}

		private List<CameraStatisticsDto> TakeStatistics(IEnumerable<Guid> cameraIds)
		{
			// Infos are filtered to the chosen cameras and keyed by ChannelId so that each camera
			// is looked up once in the loop.
			var cameraStreamsInfos = _channelsStatisticsWrapper.GetAllStreamsInfos()
				.Where(info => cameraIds.Contains(info.ChannelId))
				.ToDictionary(info => info.ChannelId, info => info);

			var cameraStreamStatistics = new List<CameraStatisticsDto>();
			foreach (var cameraId in cameraIds)
			{
				CameraStatisticsDto cameraStatistics;

				// A camera with no stream info yet is reported as Waiting with a null stream list.
				if (cameraStreamsInfos.TryGetValue(cameraId, out var cameraStreamsInfo))
					cameraStatistics = GetCameraStatistics(cameraStreamsInfo);
				else
					cameraStatistics =
						new CameraStatisticsDto(cameraId, StreamsStatisticsStatus.Waiting, null);

				cameraStreamStatistics.Add(cameraStatistics);
			}

			return cameraStreamStatistics;
		}

		private CameraStatisticsDto GetCameraStatistics(CameraStreamsInfo cameraStreamsInfo)
		{
			var cameraId = cameraStreamsInfo.ChannelId;
			var channelStatistics = cameraStreamsInfo.ChannelStatistics;

			var streamStatistics = new List<StreamStatisticsDto>();
			
			var streamRoles = _cameraStreamSettingsProvider.GetAllStreamTypesByRole(cameraId, CameraStreamRole.Archive);

			var liveStreamRole = _cameraStreamSettingsProvider.GetAnyStreamTypeByRole(cameraId, CameraStreamRole.Live);
			// The live stream type is appended only when it is not already an archive type, so a
			// shared type is reported once. For example, archive [Main] with live Sub gives [Main,
			// Sub], and with live Main gives [Main].
			if (!streamRoles.Contains(liveStreamRole))
				streamRoles.Add(liveStreamRole);
				
			foreach (var streamRole in streamRoles)
			{
				var streamType = streamRole.ToVideoChannelStreamType();
				
				StreamStatistics streamStats;
				StreamStatisticsDto streamStatisticsDto;

				if (!channelStatistics.TryGetStreamStatistics(streamType, out streamStats))
				{
					streamStatisticsDto =
						new StreamStatisticsDto(streamRole, StreamsStatisticsStatus.Waiting, null);
				}
				else
				{
					streamStatisticsDto = GetStreamStatisticsDto(streamRole, streamStats);
				}

				streamStatistics.Add(streamStatisticsDto);
			}

			// The camera is Ready even when every one of its streams is Waiting.
			var cameraStatistics = new CameraStatisticsDto(cameraId,
				StreamsStatisticsStatus.Ready,
				streamStatistics);

			return cameraStatistics;
		}

		private StreamStatisticsDto GetStreamStatisticsDto(StreamTypes streamType, StreamStatistics streamStatistics)
		{
			streamStatistics.TryGetStreamSize(out var sizeStat);

			var size = sizeStat.Size;

			// The resolution is filled from the size even when an inactive stream is reported as
			// Waiting.
			var status = size == FrameSize.Inactive ? StreamsStatisticsStatus.Waiting : StreamsStatisticsStatus.Ready;
			var sizeDto = new Resolution(size.Width, size.Height);

			return new StreamStatisticsDto(streamType, status, sizeDto);
		}
	}
}
