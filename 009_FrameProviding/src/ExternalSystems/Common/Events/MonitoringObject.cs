/*
 * Serializable key and name pair for one monitored external object. Filtering compares only Key.
 */
using System;
using System.Diagnostics;
using Gardalor.RealTimeFrameProviding;
using ExternalSystems.Common;
using PluginContracts;

namespace ExternalSystems.Common.Events
{
    [Serializable]
    [DataContractMarker]
    [DebuggerDisplay("{Key} {Name}")]
    public class MonitoringObject
    {
        public string Key { get; set; }
        
        
        public string Name { get; set; }
    }
}
