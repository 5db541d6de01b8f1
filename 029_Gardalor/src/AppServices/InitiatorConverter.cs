using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// Turns the system part that raised an event into the event's initiator.
	/// </summary>
	public static class InitiatorConverter
	{
		public static SystemInitiator ToEventInitiator(SystemInitiatorTypes initiatorType)
		{
			return new SystemInitiator(initiatorType);
		}
	}
}
