using System;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>
	/// A channel's answer to a PTZ priority query (PriorityLevelQueryPtzCommand): the priority level of
	/// the user whose move holds the camera now. Raised into the channel's event queues by its command
	/// processor (040).
	/// </summary>
	[Serializable]
	public class PtzPriorityLevelStateEvent : RawEvent
	{
		public ConfigStorage.Rest.Configure.Objects.DeviceManufacturers.PtzPriorityLevel PriorityLevel { get; set; }
	}
}
