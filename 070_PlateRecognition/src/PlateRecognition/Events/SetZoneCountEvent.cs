/*
 * Event carrying a parking zone's initial count and a manual-reset flag. Its description uses the
 * same captions as ParkingZoneCountChangedEvent but includes only the zone name.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using BarrierReasons;
using Markers;

namespace PlateRecognition.Events
{
	/// <summary>
	/// Saved as unique events; its Guid attribute value is its own, apart from
	/// ParkingZoneCountChangedEvent's.
	/// </summary>
	[Serializable, EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31"), EventSource("B102C212-4E53-3BA0-83A3-E761274BCBA9"), DistributeEventOnArchiveServer(false, true), Guid("676A8722-394B-4DAC-805D-060267CE46EB"), EventTreePath(new string[]{"EventTree.Analysers", "EventTree.AutoVPRSPlugin"}), EventSaveable(EventSaveMode.UniqueEvents, "SetZoneCount", EventGenerationFrequency.Unknown), EventMarker]
	public class SetZoneCountEvent : RawEvent
	{
		[EventFieldSaveableOrScenariesUsable(0, true), EventFieldIsUsedInHttpApi("ZoneId")]
		public readonly Guid ZoneId;

		[EventFieldSaveableOrScenariesUsable(1, false, true), EventFieldIsUsedInHttpApi("ZoneName")]
		public readonly string ZoneName;

		// Appears only as a saved and HTTP API field; GetDescription does not put it into the
		// text.
		[EventFieldSaveableOrScenariesUsable(2, false, true), EventFieldIsUsedInHttpApi("InitCount")]
		public readonly int InitCount;

		[EventFieldSaveableOrScenariesUsable(3, false, true), EventFieldIsUsedInHttpApi("ManualReset")]
		public readonly bool ManualReset;

		public SetZoneCountEvent(Guid zoneId, string zoneName, int initCount, bool manualReset)
		{
			ZoneId = zoneId;
			ZoneName = zoneName;
			InitCount = initCount;
			ManualReset = manualReset;
		}

		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			// A manual reset picks the reset description and any other value picks the periodic
			// one. Both are formatted with ZoneName alone, so a null ZoneName gives an empty
			// placeholder.
			return new Gardalor.Common.TextCollection(ManualReset ? string.Format(Captions.EventMessages.ParkingZoneCountChangedEventDescription, ZoneName) : string.Format(Captions.EventMessages.ParkingZoneCountChangedEventDescriptionPeriodically, ZoneName));
		}
	}
}
