/*
 * Starts an external alarm by reusing the base command's validation and execution and supplying an
 * ExternalAlarmStartEvent as the raised event.
 */
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;

namespace AnalystConfiguration
{
	public class ExternalAlarmStartCommand : ExternalAlarmCommandBase
	{
		protected override RawEvent CreateRawEvent()
		{
			return new ExternalAlarmStartEvent();
		}
		public ExternalAlarmStartCommand(ICommonConfigReader configReader, ChannelFactory channelFactory)
			:
			base(configReader, channelFactory)
		{
		}
	}
}
