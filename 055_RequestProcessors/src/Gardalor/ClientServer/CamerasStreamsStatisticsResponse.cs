/*
 * A serializable, client-marked response that carries per-camera statistics DTOs; the constructor
 * stores the given list reference as-is, with no copy or null check.
 */
using System;
using System.Collections.Generic;
using Logging;
using Gardalor.ClientServer.Dto;

namespace Gardalor.ClientServer
{
    [Serializable]
	[ClientData]
	public class CamerasStreamsStatisticsResponse
	{
		public CamerasStreamsStatisticsResponse(List<CameraStatisticsDto> camerasStatistics)
		{
			CamerasStatistics = camerasStatistics;
		}

		public List<CameraStatisticsDto> CamerasStatistics { get; }
	}

}
