/*
 * Sealed raw event that pairs with PeopleCountingZoneAlertEvent, with the same attribute set and
 * ZoneName field but its own GUID, save key and localized name; GetDescription fills the
 * passed-alert template with the zone name.
 */
using System;
using TextCollection = Gardalor.Common.TextCollection;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [EventSaveable(EventSaveMode.DisabledAndCanNotBeChanged, "PcZoneExcessPassed", EventGenerationFrequency.Rare)]
    [EventLocalizedName("Plugins.PeopleCounting.ZoneAlertPassedEventName")]
    [EventSource("3FD6A594-8795-44F9-B1E1-8D53112E518C")]
    [EventTreePath("EventTree.Analysers")]
    [EventIsUsedInHttpApi]
    [Guid("64BE3942-0611-401E-8BAC-177C3504969E")]
    [Serializable]
    public sealed class PeopleCountingZoneAlertPassedEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.CrowdCounter.ZoneNameParamName")]
        [EventFieldIsUsedInHttpApi]
        public string ZoneName;

        public PeopleCountingZoneAlertPassedEvent(string zoneName)
        {
            ZoneName = zoneName;
        }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            // Same formatting as the zone alert description but with the passed-alert template; a
            // null ZoneName formats as empty text.
            return new TextCollection(string.Format(ResourceLookup.Plugins.ZoneAlertTexts.ZoneAlertPassedDescription(), ZoneName));
        }
    }
}
