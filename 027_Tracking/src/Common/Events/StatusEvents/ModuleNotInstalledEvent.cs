using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace Tracking.Common.Events.StatusEvents
{
    /// <summary>
    /// Событие активируется, когда модуль не установлен
    /// </summary>
    [Serializable]
    [Guid("4A9928B9-80AB-4998-9088-6FAB4E700AF0")]
    [DistributeEventOnArchiveServer(true, false)]
    [IsZkAttribute]
    public sealed class ModuleNotInstalledEvent : StatusEvent
    {
    }
}
