/*
 * Event-receiving options: a flag that turns on filtering by objects and a list of device names.
 * The flag is off by default and the list starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using PluginContracts;

namespace Lanviza.Settings.ChannelSpecificSettings
{
    [Serializable]
    [Configurable]
    public class LanvizaEventReceivingSettings
    {
        public bool IsFilteringByObjects
        {
            get => _isFilteringByObjects;
            set => _isFilteringByObjects = value;
        }

        public List<string> DeviceNames
        {
            get => _deviceNames;
            set => _deviceNames = value;
        }

        private bool _isFilteringByObjects;
        private List<string> _deviceNames = new List<string>();
    }
}
