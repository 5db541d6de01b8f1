using System;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.ClientServer.Watchdog
{
	/// <summary>
	/// The hardware watchdog board reset the machine (it reported a reset when the server asked).
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("31599DB1-7BB6-5F7F-97A6-B6136FCFC359")]
	[SerializationMarker]
	public class WatchdogResetInvokedEvent : RawEvent
	{
	}

	/// <summary>
	/// The hardware watchdog board did not answer a command.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("33C6B69A-8D06-5F60-8A58-1AC5B4F1A34A")]
	[SerializationMarker]
	public class WatchdogNotRespondEvent : RawEvent
	{
	}
}
