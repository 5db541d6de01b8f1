/*
 * Wraps a ZoneInfo snapshot in an event for display. It has no archive-save attribute, and its
 * constructor sets only the zone, not EventTime.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using ShelfFullness.Sdk;
using ShelfFullness.Common;

namespace ShelfFullness.Common.Events
{
	[Serializable]
	[PluginSerializable]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("F9B0AE79-2FBF-4536-84C5-F5BC6F61455F")]
	public class ShelfVisualizationEvent : RawEvent
	{
		private readonly ZoneInfo _zone;

		public ShelfVisualizationEvent(ZoneInfo zone)
		{
			_zone = zone;
		}

		public ZoneInfo Zone => _zone;
	}
}
