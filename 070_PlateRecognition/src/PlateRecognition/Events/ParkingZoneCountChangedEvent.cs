/*
 * Event recording a change of a parking zone's vehicle count, with the old and new counts and
 * whether a manual reset caused it. GetDescription builds its text from localized captions, and
 * the text differs between manual and periodic changes.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using BarrierReasons;
using Markers;

namespace PlateRecognition.Events
{
	/// <summary>
	/// Its Guid attribute value is its own; SetZoneCountEvent has a different one, so anything that
	/// looks event types up by Guid tells the two apart.
	/// </summary>
	[Serializable, EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31"), EventSource("B102C212-4E53-3BA0-83A3-E761274BCBA9"), DistributeEventOnArchiveServer(false, true), Guid("779EC56D-37C0-43C5-A782-5AD78E65CD6F"), EventLocalizedName("AutoVPRSPlugin.PlateEvent.ParkingZoneCountChangedEventName"), EventTreePath(new string[]{"EventTree.Analysers", "EventTree.AutoVPRSPlugin"}), EventSaveable(EventSaveMode.Periodically, "ParkingZoneCountChanged", EventGenerationFrequency.Unknown), EventMarker]
	public class ParkingZoneCountChangedEvent : RawEvent
	{
		// The first arguments of EventFieldSaveableOrScenariesUsable number this event's fields 0
		// to 4 in declaration order.
		[EventFieldLocalizedName("AutoVPRSPlugin.AutomarshalPluginSettings.ParkingMode"), EventFieldSaveableOrScenariesUsable(0, true), EventVideoAnalystGeneralZones("B102C212-4E53-3BA0-83A3-E761274BCBA9"), EventVideoAnalystGeneralZones("5E779E1C-6AC9-4561-A004-1F4B11760B31"), EventFieldIsUsedInHttpApi("ZoneId"), EventFieldIsUsedInOnvif]
		public readonly Guid ZoneId;

		[EventFieldIsUsedInOnvif, EventFieldIsUsedInHttpApi("ZoneName"), EventFieldSaveableOrScenariesUsable(1, false, true)]
		public readonly string ZoneName;

		[EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.OldCount"), EventFieldIsUsedInOnvif, EventFieldSaveableOrScenariesUsable(2, false, true), EventFieldIsUsedInHttpApi("OldCount")]
		public readonly int OldCount;

		[EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.InitCount"), EventFieldIsUsedInOnvif, EventFieldIsUsedInHttpApi("NewCount"), EventFieldSaveableOrScenariesUsable(3, false, true)]
		public readonly int NewCount;

		[EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ManualReset"), EventFieldIsUsedInOnvif, EventFieldIsUsedInHttpApi("ManualReset"), EventFieldSaveableOrScenariesUsable(4, false, true)]
		public readonly bool ManualReset;

		// All fields are readonly, so an instance cannot change after construction.
		public ParkingZoneCountChangedEvent(Guid zoneId, string zoneName, int oldCount, int newCount, bool manualReset)
		{
			ZoneId = zoneId;
			ZoneName = zoneName;
			OldCount = oldCount;
			NewCount = newCount;
			ManualReset = manualReset;
		}

		// For a manual reset the text is the description, then the old and new counts, then the
		// Comment on a new line if there is one. Example: zone "A", old 3, new 0 gives
		// "<description with A> <old label> 3. <new label> 0". Otherwise only the periodic text
		// with the zone name is returned.
		public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
		{
			string text;
			if (ManualReset)
			{
				text = string.Format(Captions.EventMessages.ParkingZoneCountChangedEventDescription, ZoneName);
				text += string.Format(" {0} {1}.", Captions.EventMessages.ParkingZoneCountOldCount, OldCount);
				text += string.Format(" {0} {1}", Captions.EventMessages.ParkingZoneCountNewCount, NewCount);
				if (!string.IsNullOrEmpty(Comment))
				{
					// Appended only when Comment is neither null nor empty.
					text = text + Environment.NewLine + ColumnCatalog.CommonMessages.PlateEventComment + ": " + Comment;
				}
			}
			else
			{
				text = string.Format(Captions.EventMessages.ParkingZoneCountChangedEventDescriptionPeriodically, ZoneName);
			}
			return new Gardalor.Common.TextCollection(text);
		}
	}
}
