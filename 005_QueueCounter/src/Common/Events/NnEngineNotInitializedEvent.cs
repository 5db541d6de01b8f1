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
    [Guid("D4268A04-60BF-4A63-9531-00171BA8B818")] [DoNotObfuscate]
    public sealed class NnEngineNotInitializedEvent : RawEvent
    {
    }
}
