/*
 * Defines the alert event for one queue zone, carrying the zone name, zone id and a count. Its
 * attributes mark it saveable as a point or a range and expose its fields in the HTTP API. The
 * constructor sets all three fields plus the inherited event time.
 */
using Gardalor.Common;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using LocalizedTexts.Plugins;

namespace QueueCounter.Common
{
    [Serializable]
    [EventTreePath(new[] {"EventTree.Analysers"})]
    [Guid("D6F631E7-5F67-420A-9103-99E7AC54E723")]
    [EventSource("35FC4843-AE5F-4954-8C38-B899224ED576")]
    [DistributeEventOnArchiveServer(true)]
    [EventLocalizedName("Plugins.QueueCounter.QueueCountAlertEventName")]
    [EventSaveable(EventSaveMode.Point | EventSaveMode.Range, "QueueAlert", EventGenerationFrequency.LongInterval)]
    [EventIsUsedInHttpApi]
    [DoNotObfuscate]
    public sealed class QueueCountAlertEvent : RawEvent
    {
        // Saveable field index 0; ZoneId and CurrentCount follow at indexes 1 and 2.
        [EventFieldSaveableOrScenariesUsable(0, false)]
        [EventFieldIsUsedInHttpApi] public string ZoneName;

        // OptionalField lets serialized data lacking this field still load, leaving ZoneId as
        // Guid.Empty.
        [OptionalField][EventFieldIsUsedInHttpApi]
        [EventGuidDescriptionForVideoAnalystZones("35FC4843-AE5F-4954-8C38-B899224ED576")]
        [EventFieldLocalizedName("MacroscopSDK.ZoneDefaultName")] [EventFieldSaveableOrScenariesUsable(1, false)]
        public Guid ZoneId;

        [EventFieldIsUsedInHttpApi]
        [EventFieldLocalizedName("Plugins.QueueCounter.GUI.Report.Count")]
        [OptionalField]
        [EventFieldSaveableOrScenariesUsable(2, false)]
        public readonly int CurrentCount;

        public QueueCountAlertEvent(Guid zoneId, string zoneName, int currentCount, DateTime eventTime)
        {
            ZoneId = zoneId;
            ZoneName = zoneName;
            CurrentCount = currentCount;
            EventTime = eventTime;
        }

        // For zone "Entrance" this gives the localized zone label, then ": "Entrance"" with
        // quotes; a null ZoneName yields empty quotes.
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(PluginStrings.QueueCountingZone() + ": \"" + ZoneName + "\"");
        }
    }
}
