/*
 * Sealed raw event naming a zone, with attributes that place it under analysers in the event tree,
 * mark it as rare, and expose the event and its ZoneName field to the HTTP API. GetDescription
 * turns it into a single localized text line.
 */
using System;
using TextCollection = Gardalor.Common.TextCollection;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [EventSaveable(EventSaveMode.DisabledAndCanNotBeChanged, "PcZoneExceeded", EventGenerationFrequency.Rare)]
    [EventLocalizedName("Plugins.PeopleCounting.ZoneAlertEventName")]
    [EventSource("3FD6A594-8795-44F9-B1E1-8D53112E518C")]
    [EventTreePath("EventTree.Analysers")]
    [EventIsUsedInHttpApi]
    [Guid("2D2D7761-8001-40D5-924E-9868F57D8AE7")]
    [Serializable]
    public sealed class PeopleCountingZoneAlertEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.CrowdCounter.ZoneNameParamName")]
        [EventFieldIsUsedInHttpApi]
        public string ZoneName;

        public PeopleCountingZoneAlertEvent(string zoneName)
        {
            ZoneName = zoneName;
        }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            // The localized template is looked up on every call and ZoneName is the only format
            // argument; a null name formats as empty text.
            return new TextCollection(string.Format(ResourceLookup.Plugins.ZoneAlertTexts.ZoneAlertDescription(), ZoneName));
        }
    }
}
