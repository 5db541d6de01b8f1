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
    [Guid("99CF2593-FB26-4339-A96F-32FAC4DDEACD")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public class StatusEvent : RawEvent
    {
    }
}
