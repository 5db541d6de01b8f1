/*
 * Defines the alarm event raised when tampering is detected. It carries a free-text comment and a
 * TamperingType flag set that says which detectors fired. Its attributes register it with the
 * analysers event tree, four ONVIF analytics topics, archive distribution, the HTTP API and saved
 * events, and make it generate an alarm by default.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using PluginCore;
using Resources.Localization;

namespace Tampering.Common
{
    [EventTreePath("EventTree.Analysers")]
    [Serializable]
    [EventIsUsedInOnvifAttribute(new string[]
    {
        "tns1:VideoSource/ImageTooBlurry/AnalyticsService",
        "tns1:VideoSource/ImageTooDark/AnalyticsService",
        "tns1:VideoSource/ImageTooBright/AnalyticsService",
        "tns1:VideoSource/GlobalSceneChange/AnalyticsService"
    })]
    [EventSourceAttribute("37EA4B56-949B-4AB7-B8A7-80EB116BF56D")]
    [DistributeEventOnArchiveServerAttribute(true, false)]
    [EventIsUsedInHttpApiAttribute]
    [EventLocalizedName("Plugins.Tampering.EventName")]
    [Guid("1EA1D5E9-5D33-4BFC-8C29-C934B0DBCEFB")]
    [Plugin]
    [EventSaveable(saveMode: (EventSaveMode)1, databaseUniqueName: "Tampering", generationFrequency: (EventGenerationFrequency)1)]
    [EventGeneratesAlarmByDefault]
    public class TamperingAlertEvent : RawEvent
    {
        // Exposed to ONVIF as an event field, and may hold several flags at once, e.g. Defocusing
        // | CoveredCamera = 9.
        [EventFieldIsUsedInOnvifAttribute]
        public readonly TamperingType TamperingType;

        public TamperingAlertEvent(string comment, TamperingType tamperingType)
        {
            Comment = comment;
            TamperingType = tamperingType;
        }

        // Every instance returns the same localized text. The converter, comment and tampering
        // type are not used.
        public override TextCollection GetDescription(IToStringConverter converter)
        {
            return new TextCollection(PluginStrings.GetEventDescription());
        }
    }
}
