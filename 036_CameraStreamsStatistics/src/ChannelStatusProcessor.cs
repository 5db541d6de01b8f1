/*
 * Answers POST requests whose body is a JSON array of channel GUIDs with one status entry per
 * GUID, in request order. Each channel is fetched or created for the current user through the
 * real-time channels provider, and the states of its enabled stream types decide whether it counts
 * as streaming. The result is serialized in a format chosen from the request's Accept types and
 * written as UTF-8.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.Config.CameraStreams;
using Gardalor.ClientServer;
using Gardalor.ClientServer.XmlStructures;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ServerCore;
using Imaging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CameraStreamsStatistics
{
	[RawRequestProcessorRegInfo(NeedAuth = true, NeedLicense = false, RequestName = "channelstatus", RequestProcessorType = typeof(ChannelStatusProcessor))]
	internal class ChannelStatusProcessor : RequestProcessorBase
	{
		readonly RtChannelsProvider channelsProvider;
		readonly ICameraStreamSettingsProvider streamSettingsProvider;

		public ChannelStatusProcessor(RequestContext context, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader, RtChannelsProvider rtChannelsProvider) : base(context, authorizator, channelsConfigReader)
		{
			this.channelsProvider = rtChannelsProvider;
			this.streamSettingsProvider = new CameraStreamSettingsProvider(channelsConfigReader);
		}

		public override void ProcessRequest()
		{
			// The method check ignores case; any other method gets the empty response and the body
			// is never read.
			if (this.GetRequest().GetHttpMethod().ToUpperInvariant() != "POST")
			{
				this.WriteResponse(ChannelStatusResponse.Empty);
				return;
			}
			ChannelStatusResponse response = this.BuildResponse();
			this.WriteResponse(response);
		}

		private ChannelStatusResponse BuildResponse()
		{
			List<Guid> channelIds = this.ReadChannelIds();
			// Catches both an empty JSON array and an unreadable body, because ReadChannelIds
			// returns an empty list for either.
			if (channelIds.Count == 0)
			{
				return ChannelStatusResponse.Empty;
			}
			return new ChannelStatusResponse()
			{
				ErrorCode = 0,
				Statuses = this.GetStatuses(channelIds)
			};
		}

		private List<ChannelStatus> GetStatuses(List<Guid> channelIds)
		{
			List<ChannelStatus> statuses = new List<ChannelStatus>();
			foreach (Guid channelId in channelIds)
			{
				RealTimeCameraChannel channel = this.channelsProvider.GetOrCreateChannel(channelId, this.GetUser());
				if (channel == null)
				{
					// No channel was obtained, so the entry gets false, true, false: the third
					// argument is true, as for a channel that is not streaming.
					statuses.Add(new ChannelStatus(channelId, false, true, false));
				}
				else
				{
					ChannelState channelState = channel.State;
					// This query is lazy, so each pass of the loop below enumerates it again and
					// calls GetStreamState anew.
					IEnumerable<StreamState> streamStates = from streamType in this.streamSettingsProvider.GetEnabledStreamTypes(channelId)
                        select streamType.ToVideoChannelStreamType() into channelStreamType
                        select channelState.GetStreamState(channelStreamType);
					bool isStreaming = false;
					foreach (StreamState streamState in streamStates)
					{
						// Other streams are excluded by value, not by position. With states
						// [Running, Transition], the others for Running are [Transition], so All
						// is false and the channel is not streaming. With [Running, Running],
						// nothing is left, All is true, and the channel is streaming.
						IEnumerable<StreamState> otherStates = from otherState in streamStates
													  where otherState != streamState
													  select otherState;
						bool isRunning = streamState == StreamState.Running;
						bool noTransitions = otherStates.All((StreamState state) => state != StreamState.Transition);
						if (isRunning && noTransitions)
						{
							isStreaming = true;
							break;
						}
					}
					// The third argument is the negation of isStreaming. It is also true when no
					// stream type is enabled.
					statuses.Add(new ChannelStatus(channelId, channel.State.ArchiveRec, !isStreaming, true));
				}
			}
			return statuses;
		}

		private void WriteResponse(ChannelStatusResponse response)
		{
			ResponseContext responseContext = ResponseContext.Create(this.GetRequestContext(), this.GetRequest().GetAcceptTypes(), false);
			string text = responseContext.Serialize(response);
			// The content length uses the encoded byte count, which is larger than the text length
			// when the text has non-ASCII characters.
			byte[] data = Encoding.UTF8.GetBytes(text);
			this.GetResponse().SetContentType(responseContext.GetContentType());
			this.GetResponse().SetContentLength(data.Length);
			this.GetResponse().GetOutputStream().Write(data, 0, data.Length);
		}

		private List<Guid> ReadChannelIds()
		{
			List<Guid> channelIds;
			try
			{
				using (Stream stream = this.GetRequest().GetInputStream())
				{
					using (StreamReader reader = new StreamReader(stream, this.GetRequest().GetContentEncoding()))
					{
						channelIds = JsonHelper.Deserialize<List<Guid>>(reader.ReadToEnd());
						if (channelIds == null)
						{
							throw new ArgumentException("Submitted incorrect list of channels");
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure here is logged and becomes an empty list rather than an error
				// response, including the null result above.
				Logger.LogError((RequestHost)this, ex, "Failed to get a list of channels.");
				channelIds = new List<Guid>();
			}
			return channelIds;
		}
	}
}
