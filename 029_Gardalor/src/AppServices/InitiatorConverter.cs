using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// Turns the system part that raised an event into the event's initiator.
	/// </summary>
	public static class InitiatorConverter
	{
		/// <summary>The id of the server whose parts raise the events (set once the server knows it).</summary>
		public static System.Guid ServerId { get; private set; }

		public static void SetServerId(System.Guid serverId)
		{
			ServerId = serverId;
		}

		public static SystemInitiator ToEventInitiator(SystemInitiatorTypes initiatorType)
		{
			return new SystemInitiator(initiatorType);
		}
	}
}
