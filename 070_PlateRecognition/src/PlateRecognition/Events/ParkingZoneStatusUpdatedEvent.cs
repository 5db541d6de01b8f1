/*
 * Event reporting a vehicle's state in a parking zone: plate, direction, time parked, whether the
 * limit was exceeded, the zone's current count and whether the vehicle was identified. The plate
 * is held as a character array, and an empty plate reads back as a localized placeholder caption.
 * The constructor converts the direction and the time into plain field values and stamps the event
 * with the frame time.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using AutoVPRSPlugin.Core.Events;
using BarrierReasons;
using Markers;

/// <summary> Заехал машина/выехала машина в зоне рамок </summary>
namespace PlateRecognition.Events
{
	[Serializable, EventSource("5E779E1C-6AC9-4561-A004-1F4B11760B31"), EventSource("B102C212-4E53-3BA0-83A3-E761274BCBA9"), DistributeEventOnArchiveServer(false, true), EventIsUsedInHttpApi, Guid("A6452CC8-163B-4F82-B088-61B009D71828"), EventLocalizedName("AutoVPRSPlugin.PlateEvent.ParkingZoneUpdatedEventName"), EventTreePath(new string[]{"EventTree.Analysers", "EventTree.AutoVPRSPlugin"}), EventSaveable(EventSaveMode.ContinuousAndSaveSourcePart, "ParkingZoneStatusUpdated", EventGenerationFrequency.Unknown), EventMarker]
	public class ParkingZoneStatusUpdatedEvent : RawEvent
	{
		[EventFieldLocalizedName("AutoVPRSPlugin.AutomarshalPluginSettings.ParkingMode"), EventFieldSaveableOrScenariesUsable(0, false), EventVideoAnalystGeneralZones("B102C212-4E53-3BA0-83A3-E761274BCBA9"), EventVideoAnalystGeneralZones("5E779E1C-6AC9-4561-A004-1F4B11760B31"), EventFieldIsUsedInHttpApi("ZoneId"), EventFieldIsUsedInOnvif]
		public readonly Guid ZoneId;

		// Null when no plate was given; the PlateText property converts in both directions.
		[EventFieldLocalizedName("AutoVPRSPlugin.PlateEvent.PlateText"), EventFieldSaveableOrScenariesUsable(1, true), EventFieldIsUsedInHttpApi, EventFieldIsUsedInOnvif]
		private char[] plateText;

		[EventFieldLocalizedName("AutoVPRSPlugin.Archive.Direction"), EventFieldSaveableOrScenariesUsable(2, false), EventEnumDescriptionForIntField(typeof(Directions)), EventFieldIsUsedInHttpApi("VehicleDirection"), EventFieldIsUsedInOnvif]
		public readonly int VehicleDirection;

		[EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingTimeSec"), EventFieldSaveableOrScenariesUsable(3, false), EventFieldIsUsedInHttpApi("ParkingTimeSec"), EventFieldIsUsedInOnvif]
		public readonly double ParkingTimeSec;

		[EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingTimeExceeded"), EventFieldSaveableOrScenariesUsable(4, false), EventFieldIsUsedInHttpApi("ParkingTimeExceeded"), EventFieldIsUsedInOnvif]
		public readonly bool ParkingTimeExceeded;

		[EventFieldSaveableOrScenariesUsable(5, false), EventFieldIsUsedInHttpApi("CurrentCount"), EventFieldIsUsedInOnvif]
		public readonly int CurrentCount;

		[EventFieldSaveableOrScenariesUsable(6, false), EventFieldIsUsedInHttpApi("IsIdentified"), EventFieldIsUsedInOnvif]
		public readonly bool IsIdentified;

		public string PlateText
		{
			get
			{
				// new string on a null array gives "", so a missing plate falls through to the
				// unrecognized caption.
				string text = new string(plateText);
				if (!(text=="")) return text;
				return Captions.ExtendedCaptions.PlateUnrecognized;
			}
			set
			{
				// Null or empty input stores null, so PlateText then returns the unrecognized
				// caption instead of "".
				plateText = (string.IsNullOrEmpty(value) ? null : value.ToCharArray());
			}
		}

		public ParkingZoneStatusUpdatedEvent(string plateText, Guid zoneId, Directions vehicleDirection, TimeSpan parkingTime, bool parkingTimeExceeded, int currentCount, bool isIdentified, DateTime frameTimeUtc)
		{
			PlateText = plateText;
			ZoneId = zoneId;
			// Stored as an int; EventEnumDescriptionForIntField links it back to Directions for
			// display.
			VehicleDirection = (int)vehicleDirection;
			// Kept as fractional seconds; for example, 2 minutes 30 seconds is stored as 150.0.
			ParkingTimeSec = parkingTime.TotalSeconds;
			ParkingTimeExceeded = parkingTimeExceeded;
			CurrentCount = currentCount;
			IsIdentified = isIdentified;
			// The event time is the time of the frame, not the moment of construction.
			EventTime = frameTimeUtc;
		}
	}
}
