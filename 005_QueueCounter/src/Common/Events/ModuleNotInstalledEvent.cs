/*
 * Event type with no fields of its own; only its type and attribute identifier mark what happened.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace QueueCounter.Common.Events
{
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    [Guid("736322F8-A7FF-44F7-BAE1-21292FA3321E")] [DoNotObfuscate]
    public sealed class ModuleNotInstalledEvent : RawEvent
    {
    }
}
