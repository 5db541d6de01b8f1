/*
 * Alert raised for a safety gear violation: besides the base rectangle it carries the zone id, the
 * zone type and the violation kind, the last two stored as ints. GetDescription builds a readable
 * line by resolving the zone name through the converter and localizing both enum values.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;
using CommonTools.Algorithms.Tracking;
using Plugin.Integration;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("0339CBA3-05E3-449E-B24A-A7B1ABE51837")]
    [Serializable]
    [EventTreePath(new[] { "EventTree.Analysers" })]
    [EventIsUsedInHttpApi]

    [EventLocalizedName("Plugins.HardHatDetection.ViolationTitle")]
    [EventSourceAttribute("AC4507D5-3F91-43B2-BD43-7832E7A984AD")]
    [EventSaveable(EventSaveMode.Index | EventSaveMode.Message | EventSaveMode.AsyncServer, "HardHatDetection")]
    [DistributeEventOnArchiveServer(true)]
    public sealed class HardHatDetectionAlertEvent : RectContainingEvent
    {
        //Zone ID field
        [EventGuidDescriptionForVideoAnalystZones("AC4507D5-3F91-43B2-BD43-7832E7A984AD")]
        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        [EventFieldLocalizedName("UnifiedLog.AlarmEventInfoTypeName")]
        public Guid AlertZoneId;
        
        [EventFieldLocalizedName("Plugins.HardHatDetection.AlertType")]
        [EventEnumDescriptionForIntField(typeof(AlertZoneTypeShort))]
        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [OptionalField]
        public int AlertType;
        
        // With OptionalField, older serialized events lacking this field read it as 0, which is
        // ViolationType.NoHardHat.
        [OptionalField]
        [EventFieldLocalizedName("Plugins.HardHatDetection.ViolationType")]
        [EventEnumDescriptionForIntField(typeof(ViolationType))]
        [EventFieldSaveableOrScenariesUsable(6, false, true)]
        public int ViolationType;

        public HardHatDetectionAlertEvent(Rect rect,
            Guid alertZoneId,
            AlertZoneType alertType,
            ViolationType violationType)
        {
            Rect = rect;
            AlertZoneId = alertZoneId;
            AlertType = (int) alertType;
            ViolationType = (int) violationType;
        }

        // Example: NoHardHat in a zone the converter names "Gate" gives the localized no-hard-hat
        // text, a period, the zone type text, then : "Gate"; if the name can't be resolved, the
        // localized unknown-zone name is used instead.
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            string zoneName;
            if (!converter.TryConvertToVideoAnalystZoneNameWithPredifiendChannelId(AlertZoneId, out zoneName))
            {
                zoneName = Localization.PluginLocalization.UnknownZoneName();
            }

            // AlertType is cast back to AlertZoneType here, so the stored int must be a named
            // value of that enum.
            var type = ((AlertZoneType) AlertType).GetDescription();
            var detectionType = ((ViolationType) ViolationType).GetDescription();
            return new TextCollection($"{detectionType}. {type}: \"{zoneName}\"");
        }
    }
}
