/*
 * Holds the doors and devices a channel monitors, and a flag that turns object filtering on. Both
 * lists start empty and filtering starts off. The getters return the live list objects, so a
 * caller that adds to them changes these settings directly. The setters replace the lists
 * outright, and they accept null.
 */
using System;
using System.Collections.Generic;
using PluginSdk;
using ProtoBuf;

namespace Torvinix.Biostar2.Settings.ChannelSettings
{
    [Serializable]
    [ProtoContract]
    public class EventReceivingSettings
    {
        private List<BiostarMonitoringObject> _doorMonitoringList = new List<BiostarMonitoringObject>();

        private List<BiostarMonitoringObject> _deviceMonitoringList = new List<BiostarMonitoringObject>();

        private bool _isObjectFilteringEnabled = false;
        
        public List<BiostarMonitoringObject> DoorMonitoringList
        {
            get { return _doorMonitoringList; }
            set { _doorMonitoringList = value; }
        }

        public List<BiostarMonitoringObject> DeviceMonitoringList
        {
            get { return _deviceMonitoringList; }
            set { _deviceMonitoringList = value; }
        }

        public bool IsObjectFilteringEnabled
        {
            get { return _isObjectFilteringEnabled; }
            set { _isObjectFilteringEnabled = value; }
        }
    }
}
