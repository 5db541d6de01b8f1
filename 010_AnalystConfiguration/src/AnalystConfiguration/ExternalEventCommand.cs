/*
 * Raises a generic external event on a local channel, carrying a system name, free text and a
 * numeric code. Validation needs a channel ID, at least one of the two text fields, and an
 * enabled, configured local channel. Execute builds the ExternalEvent and passes it, with an
 * external system initiator, to the channel's server event receiver.
 */
using System;
using System.Linq;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;
using ConfigStorage.RequestProcessors;

namespace AnalystConfiguration
{
	public class ExternalEventCommand : UserCommandProcessorBase
	{
		public string SystemName;
		public string Information;
		public int EventCode;
		public Guid ChannelId;
	


		public ExternalEventCommand(ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}
		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;
			// Either text field alone is enough; the command is refused only when both are null or
			// empty. EventCode is not checked here.
			if (string.IsNullOrEmpty(SystemName) && string.IsNullOrEmpty(Information))
				return false;

			var channelData = GetConfigReader().GetCommonConfig()?.ChannelsConfig.GetChannel(ChannelId);
			if (channelData == null || channelData.IsDisabled || !ChannelEventPublisher.IsLocalChannel(ChannelId))
				return false;
			return true;
		}


		private RawEvent CreateRawEvent()
		{
			return new ExternalEvent() { SystemName = SystemName, Information = Information, EventCode = EventCode };
		}


		protected override object Execute(ExecutionContext context)
		{
			RealTimeCameraChannel cameraChannel = context.GetRealTimeCameraChannel(ChannelId);
			if (cameraChannel == null)
				throw new ExecuteException(string.Format("Channel not found with identifier: {0}", ChannelId));

			var serverEventReceiver = cameraChannel.EventReceiver as ServerEventReceiver;
			// A channel whose receiver is not a ServerEventReceiver gets no event, but the command
			// still returns null without error.
			if (serverEventReceiver != null)
			{

				RawEvent rawEvent = CreateRawEvent();
				CoreEvent coreEvent = CoreEvent.CreateChannelEvent(ChannelId, rawEvent, EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.External), EventCategories.Any);
				serverEventReceiver.GenerateEvent(coreEvent);
			}


			return null;
		}
	}
}
