/*
 * Defines the fire alarm event: it keeps the rectangle passed at construction and describes itself
 * with the localized fire event name. Its attributes tie it to an event source whose GUID equals
 * the plugin's Id. They also expose it over the HTTP API and as the ONVIF FireDetected topic, and
 * mark it for saving with its objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [EventSource("F41B3543-2738-4D8B-9FCE-E2399A7E9220")]
    [EventIsUsedInHttpApi]
    [DistributeEventOnArchiveServer(true, false)]
    [EventIsUsedInOnvif("tns1:VideoAnalytics/FireDetected")]
    [EventSaveable(EventSaveMode.EventsAndObjects, "FireDetector", EventGenerationFrequency.LessThanOnceOnSecond)]
    [Guid("BCAD095A-F2B0-4C20-A7F0-88EE5DA703B1")]
    [EventTreePath("EventTree.Analysers", "Plugins.SmokeFireDetector.PluginName")]
    [EventLocalizedName("Plugins.SmokeFireDetector.FireEventName")]
    public class FireAlarmEvent : RectContainingEvent
    {
        public FireAlarmEvent(Rect smokeZoneFrame)
        {
            Rect = smokeZoneFrame;
        }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(string.Format(LocalizedTexts.Plugins.SmokeFireStrings.FireEventName()));
        }
    }
}
