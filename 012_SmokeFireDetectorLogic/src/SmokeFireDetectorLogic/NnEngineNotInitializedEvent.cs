/*
 * Sealed status event adding nothing to StatusEvent; its own Guid distinguishes it from siblings.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [Guid("E3482406-6B0B-4553-B555-DD7EAFC632A7")]
    public sealed class NnEngineNotInitializedEvent : StatusEvent { }
}
