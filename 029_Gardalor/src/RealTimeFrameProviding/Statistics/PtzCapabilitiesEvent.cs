using System;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>
	/// A channel's answer to a PTZ capabilities query (GetCapabilitiesPtzCommand): what its camera's
	/// PTZ can do. Raised into the channel's event queues by its command processor (040).
	/// </summary>
	[Serializable]
	public class PtzCapabilitiesEvent : RawEvent
	{
		public Gardalor.IpDevices.PTZ.PtzCapabilities Capabilities { get; set; }
	}
}
