using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>Sent on a client's info channel when more clients are connected than the licence allows.</summary>
	[Serializable]
	public class ClientLimitExceededEvent : RawEvent
	{
		public ClientLimitExceededEvent(int maxClients)
		{
			MaxClients = maxClients;
		}

		public int MaxClients { get; }
	}
}
