using System;
using Gardalor.RealTimeFrameProviding;
using System.Runtime.InteropServices;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("09EF9CB3-A656-4C94-ABCB-64F2460878D4")]
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    public class StatusEvent : RawEvent
    {
    }
}
