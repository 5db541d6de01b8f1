using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Tracking.Common.Events.StatusEvents
{
    /// <summary>
    /// Событие, возникающее, когда движок нейросетей на GPU
    /// не может автоматически инициализироваться
    /// </summary>
    [Serializable]
    [Guid("48B67819-52FE-44C5-83CA-F88E10DB03EC")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public sealed class NnEngineNotInitializedEvent : StatusEvent
    {
    }
}
