using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Tracking.Common.Events.StatusEvents
{
    /// <summary>
    /// Базовый класс для событий, относящихся к состоянию аналитиков.
    /// </summary>
    [Serializable]
    [Guid("4CB85395-DEC4-42C5-B563-D7F6958CF46A")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class StatusEvent : RawEvent
    {
    }
}
