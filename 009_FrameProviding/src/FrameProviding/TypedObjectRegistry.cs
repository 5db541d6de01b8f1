/*
 * Holds lists of monitored events and object references for each object type. Both dictionaries
 * start null.
 */
using System.Collections.Generic;
using ExternalSystems.Common;

namespace FrameProviding
{
    public class TypedObjectRegistry
    {
        public Dictionary<ExternalSystemObjectTypes, List<IMonitoredEvent>> MonitoredEventsByType;
        public Dictionary<ExternalSystemObjectTypes, List<IObjectReference>> ObjectReferencesByType;
    }
}
