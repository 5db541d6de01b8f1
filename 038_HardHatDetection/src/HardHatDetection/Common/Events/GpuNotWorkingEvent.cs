using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("FF95CFA2-6E75-4127-AD15-B00CF5435339")]
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    public class GpuNotWorkingEvent : StatusEvent
    {
    }
}
