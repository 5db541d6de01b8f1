/*
 * Event that carries a zone's rectangle, its id and a raw integer activity value. Unlike the
 * active and inactive events, it has no EventSaveable attribute.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ActivityMonitoring.Common
{
    [EventSource("C1E048A3-362B-4902-B588-51EA50A4B497")]
    [DistributeEventOnArchiveServer(true, false)]
    [Guid("DB23D00F-CE8F-59A4-B7A2-D9C2651515E3")]
    [EventNotUseInScenarios]
    [Archiving2.ReportingAttribute]
    [Serializable]
    public class ActivityMonitoringVisualisatorEvent : ActivityMonitoringBaseEvent
    {
        public int ZoneActivity;

        public ActivityMonitoringVisualisatorEvent(Rect rect, Guid zoneId, int zoneActivity) : base(rect, zoneId)
        {
            ZoneActivity = zoneActivity;
        }
    }
}
