using System;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>
	/// A channel's answer to a PTZ presets query (PresetsQueryPtzCommand): the names of its camera's
	/// presets in their order. Raised into the channel's event queues by its command processor (040).
	/// </summary>
	[Serializable]
	public class PtzPresetRefreshEvent : RawEvent
	{
		public string[] PresetsNames { get; set; }
	}
}
