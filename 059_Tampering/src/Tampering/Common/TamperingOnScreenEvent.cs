/*
 * A comment-only tampering event for on-screen use. It has the same source and name as the alert,
 * is excluded from scenarios and is distributed to archive servers like the others.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginCore;

namespace Tampering.Common
{
    [EventNotUseInScenarios]
    [Serializable]
    [DistributeEventOnArchiveServerAttribute(true, false)]
    [Plugin]
    [Guid("8EBF631A-4372-42D7-A08A-F49C9C4808DA")]
    [EventLocalizedName("Plugins.Tampering.EventName")]
    [EventSourceAttribute("37EA4B56-949B-4AB7-B8A7-80EB116BF56D")]
    public class TamperingOnScreenEvent : RawEvent
    {
        public TamperingOnScreenEvent(string comment)
        {
            Comment = comment;
        }
    }
}
