/*
 * Serializable data shapes for one machine's load: CPU, used and total RAM in megabytes, and a
 * current-versus-maximum value for each network adapter.
 */
using System;
using System.Collections.Generic;
using PluginContracts;

namespace SylaFen.Json
{
    [Serializable]
    [SerializableData]
    public class ComputerInfo
    {
        public double Cpu { get; set; }

        public double RamMb { get; set; }

        public double TotalRamMb { get; set; }

        public List<NetworkAdapterInfo> Adapters { get; set; }
    }

    [Serializable]
    [SerializableData]
    public class NetworkAdapterInfo
    {
        /// <summary>
        /// These values are set only through this constructor, because the setters are private.
        /// </summary>
        public NetworkAdapterInfo(string name, double max, double current)
        {
            Name = name;
            Max = max;
            Current = current;
        }

        public string Name { get; private set; }

        public double Max { get; private set; }

        public double Current { get; private set; }
    }
}
