/*
 * Abstract serializable settings that hold, for each external object type, a list of objects to
 * monitor, plus a switch that turns filtering by those objects on or off. The constructor gives
 * each object type set in the supported mask an empty list. The dictionary's keys therefore decide
 * which types a forwarder checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalSystems.Common.Events;
using PluginContracts;
using Newtonsoft.Json;

namespace ExternalSystems.Common.Events
{
    [Serializable]
    [DataContractMarker]
    public abstract class EventReceivingSettings
    {
        private Dictionary<ExternalSystemObjectTypes, List<MonitoringObject>> _monitoringObjects =
            new Dictionary<ExternalSystemObjectTypes, List<MonitoringObject>>();

        private bool _isObjectFilteringEnabled;

        protected EventReceivingSettings(ExternalSystemObjectTypes supportedSystemObjectTypes)
        {
            foreach (var systemObjectType in Enum.GetValues(typeof(ExternalSystemObjectTypes))
                .Cast<ExternalSystemObjectTypes>())
            {
                // For example, a mask of Devices | Sites (value 5) creates keys for Devices and
                // Sites and none for Doors.
                if (supportedSystemObjectTypes.HasFlag(systemObjectType))
                {
                    _monitoringObjects[systemObjectType] = new List<MonitoringObject>();
                }
            }
        }

        [JsonProperty]
        public Dictionary<ExternalSystemObjectTypes, List<MonitoringObject>> MonitoringObjects
        {
            get => _monitoringObjects;
            // Assigning a new dictionary replaces the whole map, including the keys the
            // constructor made.
            set => _monitoringObjects = value;
        }

        [JsonProperty]
        public bool IsObjectFilteringEnabled
        {
            get => _isObjectFilteringEnabled;
            set => _isObjectFilteringEnabled = value;
        }
    }
}
