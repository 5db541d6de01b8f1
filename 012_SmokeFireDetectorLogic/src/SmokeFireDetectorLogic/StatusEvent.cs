/*
 * Base status event type; the GPU, module and engine status events derive from it.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [Guid("F8DDD9FC-5480-4337-A0DA-BC8C5A4CA4CA")]
    public class StatusEvent : RawEvent { }
}
