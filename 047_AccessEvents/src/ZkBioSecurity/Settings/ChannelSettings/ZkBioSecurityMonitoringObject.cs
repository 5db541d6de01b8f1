/*
 * Identifies one monitored object by Id and display Name, both plain strings stored without
 * checks, as held in the EventReceivingSettings lists.
 */
using PluginContracts;
using System;

namespace ZkBioSecurity.Settings.ChannelSettings;

[Serializable]
[PIvZFiJVCxbvBblq5HLd]
public class ZkBioSecurityMonitoringObject
{
    private string _name;
    
    private string _id;
    
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public string Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }
}
