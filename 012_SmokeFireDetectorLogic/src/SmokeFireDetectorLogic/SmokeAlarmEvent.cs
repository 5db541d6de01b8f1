/*
 * Defines the smoke alarm event, mirroring the fire alarm event: it keeps the rectangle given at
 * construction and describes itself with the localized smoke event name. Its attributes bind it to
 * the event source matching the plugin's Id and expose it over the HTTP API and as the ONVIF
 * SmokeDetected topic. They also mark it for saving under the SmokeDetector key.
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
    [EventIsUsedInOnvif("tns1:VideoAnalytics/SmokeDetected")]
    [EventSaveable(EventSaveMode.EventsAndObjects, "SmokeDetector", EventGenerationFrequency.LessThanOnceOnSecond)]
    [Guid("78B29013-A3E3-4050-A43F-52CBFCE25E61")]
    [EventTreePath("EventTree.Analysers", "Plugins.SmokeFireDetector.PluginName")]
    [EventLocalizedName("Plugins.SmokeFireDetector.SmokeEventName")]
    public class SmokeAlarmEvent : RectContainingEvent
    {
        public SmokeAlarmEvent(Rect smokeZoneFrame)
        {
            Rect = smokeZoneFrame;
        }

        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(string.Format(LocalizedTexts.Plugins.SmokeFireStrings.SmokeEventName()));
        }
    }
}
