/*
 * Holds one channel's event receiving choices: a switch for object filtering and three lists of
 * monitored objects, one each for devices, doors and readers. The lists start empty, not null. The
 * setters accept any value, including null, so code that reads these properties should not assume
 * a list is present. Nothing in this class applies the filter; it only carries the values.
 */
using PluginContracts;
using System;
using System.Collections.Generic;

namespace ZkBioSecurity.Settings.ChannelSettings;

[Serializable]
[PIvZFiJVCxbvBblq5HLd]
public class EventReceivingSettings
{
    /// <summary>
    /// False by default, so a new instance starts with filtering off whatever the lists hold.
    /// </summary>
    private bool _isObjectFilteringEnabled;
    
    private List<ZkBioSecurityMonitoringObject> _deviceMonitoringList = new List<ZkBioSecurityMonitoringObject>();

    private List<ZkBioSecurityMonitoringObject> _doorMonitoringList = new List<ZkBioSecurityMonitoringObject>();

    private List<ZkBioSecurityMonitoringObject> _readerMonitoringList = new List<ZkBioSecurityMonitoringObject>();

    public List<ZkBioSecurityMonitoringObject> DeviceMonitoringList
    {
        get
        {
            return _deviceMonitoringList;
        }
        set
        {
            _deviceMonitoringList = value;
        }
    }

    public List<ZkBioSecurityMonitoringObject> DoorMonitoringList
    {
        get
        {
            return _doorMonitoringList;
        }
        set
        {
            _doorMonitoringList = value;
        }
    }

    public List<ZkBioSecurityMonitoringObject> ReaderMonitoringList
    {
        get
        {
            return _readerMonitoringList;
        }
        set
        {
            _readerMonitoringList = value;
        }
    }

    public bool IsObjectFilteringEnabled
    {
        get
        {
            return _isObjectFilteringEnabled;
        }
        set
        {
            _isObjectFilteringEnabled = value;
        }
    }
}
