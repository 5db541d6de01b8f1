/*
 * Request and result shapes for stream statistics. The command nests a list of camera ids under
 * "parameters", and the result returns statistics per camera.
 */
using System;
using System.Collections.Generic;
using Gardalor.BaseSource;
using Gardalor.ClientServer.Dto;
using Gardalor.ClientServer.WebSockets;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
	[Serializable]
	[ClientData]
	public class GetStreamsStatisticsCommand : BaseClientCommand
	{
		/// <summary>
		/// The properties are get-only and set here, so Json.NET fills these types by matching
		/// constructor parameter names to property names; renaming a parameter changes what gets
		/// read.
		/// </summary>
		public GetStreamsStatisticsCommand(GetStreamStatisticsParameters parameters)
		{
			Parameters = parameters;
		}

		[JsonProperty(PropertyName = "parameters")]
		public GetStreamStatisticsParameters Parameters { get; }
	}

	[Serializable]
	[ClientData]
	public class GetStreamStatisticsParameters
	{
		public GetStreamStatisticsParameters(List<Guid> camerasIds)
		{
			CamerasIds = camerasIds;
		}

		[JsonProperty(PropertyName = "camerasIds")]
		public List<Guid> CamerasIds { get; }
	}

	[Serializable]
	[ClientData]
	public class StreamsStatisticsResult
	{
		public StreamsStatisticsResult(IEnumerable<CameraStatisticsDto> camerasStatistics)
		{
			CamerasStatistics = camerasStatistics;
		}

		/// <summary>
		/// Held as IEnumerable, so a deferred query passed in runs only when the result is
		/// enumerated, for example during serialization.
		/// </summary>
		public IEnumerable<CameraStatisticsDto> CamerasStatistics { get; }
	}
}
