/*
 * Event with no fields whose type alone signals the condition; MaskDetectionPlugin registers it
 * with the host during initialization.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace MaskDetection.Common.Events
{
    [ModuleMarker]
    [DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
    [Guid("987043D5-398C-4869-8A2C-728905D10777")]
    [Serializable]
    public sealed class NnEngineNotInitializedEvent : RawEvent
    {
    }
}
