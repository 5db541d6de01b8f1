/*
 * Status event with no fields; unlike the two sibling status events it is not sealed.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace SmokeFireDetectorLogic
{
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [Guid("D32D7394-1CC6-4BEB-8ED4-7800C249CC40")]
    public class GpuNotWorkingEvent : StatusEvent { }
}
