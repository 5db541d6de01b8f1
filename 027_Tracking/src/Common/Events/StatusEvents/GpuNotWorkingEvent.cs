using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Tracking.Common.Events.StatusEvents
{
    /// <summary>
    /// Событие, сигнализирующее об отключении использования GPU.
    /// </summary>
    [Serializable]
    [Guid("4CB85395-DEC4-42C5-B563-D7F6958CF46A")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class GpuNotWorkingEvent : StatusEvent
    {
    }
}
