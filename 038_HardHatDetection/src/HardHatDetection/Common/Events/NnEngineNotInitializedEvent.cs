using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("FACEBE6B-4556-4FFC-81ED-1D4B3AFCFD24")]
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    public sealed class NnEngineNotInitializedEvent : StatusEvent
    {
    }
}
