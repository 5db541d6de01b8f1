/*
 * Ends an external alarm by reusing the base command's validation and execution and supplying an
 * ExternalAlarmEndEvent as the raised event.
 */
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;

namespace AnalystConfiguration
{
	public class ExternalAlarmEndCommand : ExternalAlarmCommandBase
	{
		protected override RawEvent CreateRawEvent()
		{
			return new ExternalAlarmEndEvent();
		}
		public ExternalAlarmEndCommand(ICommonConfigReader configReader, ChannelFactory channelFactory) : base(configReader, channelFactory)
		{
		}
	}
}
