using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.ClientServer
{
	/// <summary>Sent on a client's info channel at each status check while it stays within the licence.</summary>
	[Serializable]
	public class KeepAliveEvent : RawEvent
	{
	}
}
