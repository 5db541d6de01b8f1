/*
 * A tampering event that carries only a comment. It has the same event source and localized name
 * as the alert event, but it is excluded from scenarios and is neither saveable nor
 * alarm-generating.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginCore;

namespace Tampering.Common
{
    [DistributeEventOnArchiveServerAttribute(true, false)]
    [Guid("F2A10942-6A3C-4DDA-B885-2B5AAB5E158B")]
    [Plugin]
    [EventLocalizedName("Plugins.Tampering.EventName")]
    [EventSourceAttribute("37EA4B56-949B-4AB7-B8A7-80EB116BF56D")]
    [EventNotUseInScenarios]
    [Serializable]
    public class TamperingNoAlertEvent : RawEvent
    {
        public TamperingNoAlertEvent(string comment)
        {
            Comment = comment;
        }
    }
}
