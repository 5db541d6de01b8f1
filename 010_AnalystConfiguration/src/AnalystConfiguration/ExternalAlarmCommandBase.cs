/*
 * Base for commands that raise an externally initiated event on a local camera channel.
 * ValidateArguments checks the channel and may parse TimeStamp into the stored event time. Execute
 * builds the subclass's raw event, stamps it with Reason and that time, and passes it to the
 * channel's server event receiver.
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
	public abstract class ExternalAlarmCommandBase : UserCommandProcessorBase
	{
		public string Reason;
		public Guid ChannelId;
		public string TimeStamp;

		private DateTime? eventTime;

		protected abstract RawEvent CreateRawEvent();

		public DateTime? GetEventTime()
		{
			return eventTime;
		}
		public void SetEventTime(DateTime? value)
		{
			eventTime = value;
		}

		protected ExternalAlarmCommandBase(ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}
		public override bool ValidateArguments()
		{
			if (ChannelId == Guid.Empty)
				return false;
			var channelData = GetConfigReader().GetCommonConfig()?.ChannelsConfig.GetChannel(ChannelId);
			// Rejects channels that are missing from the config, disabled or not local. A null
			// common config also fails here through the null-conditional.
			if (channelData == null || channelData.IsDisabled || !ChannelEventPublisher.IsLocalChannel(ChannelId))
				return false;

			DateTime eventDateTime;
			// A missing or unparsable TimeStamp does not fail validation. The stored event time is
			// then left unchanged.
			if (DateTimeParser.TryParseTimeStamp(TimeStamp, out eventDateTime))
				SetEventTime(eventDateTime);
			return true;
		}


		protected override object Execute(ExecutionContext context)
		{
			RealTimeCameraChannel cameraChannel = context.GetRealTimeCameraChannel(ChannelId);
			if (cameraChannel == null)
				throw new ExecuteException(string.Format("Channel not found with identifier: {0}", ChannelId));

			// Receivers of any other type are skipped, so no event is raised and null is still
			// returned.
			var serverEventReceiver = cameraChannel.EventReceiver as ServerEventReceiver;
			if (serverEventReceiver != null)
			{

				RawEvent rawEvent = CreateRawEvent();
				rawEvent.Comment = Reason;
				// The raw event keeps its own time unless an event time was stored first.
				rawEvent.EventTime = GetEventTime() ?? rawEvent.EventTime;
				CoreEvent coreEvent = CoreEvent.CreateChannelEvent(ChannelId, rawEvent, EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.External), EventCategories.Any);
				serverEventReceiver.GenerateEvent(coreEvent);
			}


			return null;
		}
	}
}
