/*
 * Monitored event that exposes a key, an event id, a name and its MonitoringObject.
 */
using ExternalSystems.Common.Events;

namespace FrameProviding
{
    public interface IMonitoredEvent
    {
        string GetKey();
        string GetEventId();
        string GetName();
        MonitoringObject GetMonitoringObject();
    }
}
