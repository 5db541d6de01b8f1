/*
 * Declares raw event types for the plate recognition plugin: two events with no payload, for
 * incorrect settings and for licence errors, and a parking zone capacity event. Attributes on the
 * capacity event give its localized name, source, event tree placement, save mode and HTTP API
 * use, while its fields hold the zone and whether capacity was exceeded.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;

namespace PlateRecognition.Events
{
    /// <summary>
    /// Carries no data; the type alone signals the condition.
    /// </summary>
    [Serializable]
    [Markers.EventMarker]
    public class IncorrectSettingsEvent : RawEvent
    {
    }

    /// <summary>
    /// Also carries no data; only the type distinguishes it.
    /// </summary>
    [Serializable]
    [Markers.EventMarker]
    public class LicenseErrorEvent : RawEvent
    {
    }

    [Serializable]
    [Markers.EventMarker]
    [Guid("E42E713A-1238-40B2-8A33-BDB298F80D86")]
    [EventLocalizedName("AutoVPRSPlugin.EventsViewer.ParkingCapacityEventTitle")]
    [EventSource("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [EventTreePath(new string[] {"EventTree.Analysers"})]
    [EventSaveable(EventSaveMode.WhenCalculated | EventSaveMode.WhenPostprocessed, "ParkingZonesCapacity", EventGenerationFrequency.Always)]
    [EventIsUsedInHttpApiAttribute]
    public sealed class ParkingZoneCapacityEvent : RawEvent
    {
        // ZoneId is readonly and set only in the constructor, while ZoneName and CapacityExceeded
        // stay writable.
        [EventFieldIsUsedInOnvif]
        [EventFieldLocalizedName("AutoVPRSPlugin.AutomarshalPluginSettings.ParkingMode")]
        [EventFieldIsUsedInHttpApi("ZoneId")]
        [EventFieldSaveableOrScenariesUsable(0, true)]
        [EventVideoAnalystGeneralZones("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
        [EventVideoAnalystGeneralZones("5E779E1C-6AC9-4561-A004-1F4B11760B31")]
        public readonly Guid ZoneId;
        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        public string ZoneName;
        [EventFieldSaveableOrScenariesUsable(2, false, true)]
        [EventFieldLocalizedName("AutoVPRSPlugin.EventsViewer.CapacityReachedParamName")]
        [EventFieldIsUsedInHttpApiAttribute]
        public bool CapacityExceeded;

        public ParkingZoneCapacityEvent(Guid zoneId, string zoneName, bool capacityExceeded)
        {
            this.ZoneId = zoneId;
            this.ZoneName = zoneName;
            this.CapacityExceeded = capacityExceeded;
        }

        // Produces one text: the zone name formatted into the capacity caption, followed by either
        // the capacity-reached or the place-available message, chosen by CapacityExceeded.
        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            string str = string.Format(BarrierReasons.Captions.EventMessages.ParkingCapacityExceededT(), this.ZoneName);

            return new Gardalor.Common.TextCollection(this.CapacityExceeded ? str + " " + BarrierReasons.Captions.EventMessages.ParkingZone_Capacity_Reached() : str + " " + BarrierReasons.Captions.EventMessages.ParkingZone_Place_Available());
        }
    }
}
