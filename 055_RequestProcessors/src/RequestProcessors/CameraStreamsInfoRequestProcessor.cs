/*
 * Answers a camera-streams-info request with a single response that lists stream statistics for
 * every enabled configured channel that has a real-time camera. All the work happens in
 * _Initialize. The result sits in _queue, which is exposed to the base as queueReader, and
 * _WorkDone becomes true once the result has been taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RequestProcessors;
using ServerCore;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
	[RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
	internal class CameraStreamsInfoRequestProcessor : StreamedRequestProcessor<CameraStreamsInfoRequest, CameraStreamsInfoRequestResponse>
	{
        private readonly IChannelsConfigReader _channelsConfigReader;

		private DataQueue<CameraStreamsInfoRequestResponse> _queue;

		public override string ToString()
		{
			return "CameraStreamsInfoRequestProcessor";
		}

		public CameraStreamsInfoRequestProcessor(IChannelsConfigReader channelsConfigReader)
		{
			_channelsConfigReader = channelsConfigReader;
			_queue = new DataQueue<CameraStreamsInfoRequestResponse>(1, false, false);
			queueReader = _queue;
		}

		protected override void _Initialize(CameraStreamsInfoRequest request)
		{
			try
			{
				List<CameraStreamsInfo> list = new List<CameraStreamsInfo>();
				// Disabled channels are filtered out before any camera lookup.
				foreach (SecChannel secChannel in _channelsConfigReader.SecChannels.Where(sc => !sc.IsDisabled))
				{
					RealTimeCameraChannel realTimeCameraChannel = ServerCoreAccessor.GetRealTimeCamera(secChannel.Id);
					// Channels with no real-time camera object are silently left out; they are not
					// sent with empty statistics.
					if (realTimeCameraChannel != null)
					{
						Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics streamsStatistics = realTimeCameraChannel.GetStreamsStatistics();
						CameraStreamsInfo item = new CameraStreamsInfo(
							secChannel.Id,
                            streamsStatistics);
						list.Add(item);
					}
				}
				// The response is enqueued even when the list is empty, for example when every
				// channel is disabled.
				CameraStreamsInfoRequestResponse item2 = new CameraStreamsInfoRequestResponse(list);
				_queue.Enqueue(item2);
			}
			catch (Exception ex)
			{
				// On an exception nothing is enqueued, so no response object is sent and the
				// stream ends.
				LoggerFactory.LogError(ex);
			}
		}

		protected override void _PrepareDataForSending(CameraStreamsInfoRequest request)
		{
		}

		protected override bool _WorkDone
		{
			get{ return _queue.Count <= 0; }
		}

		protected override void _Release()
		{
			_queue = null;
		}
	}
}
