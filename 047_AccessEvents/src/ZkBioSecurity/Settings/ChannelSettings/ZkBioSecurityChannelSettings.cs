/*
 * Wraps a channel's settings around one EventReceivingSettings object, created with the instance
 * so it is non-null unless a caller assigns null.
 */
using PluginContracts;
using System;

namespace ZkBioSecurity.Settings.ChannelSettings;

[Serializable]
[PIvZFiJVCxbvBblq5HLd]
public class ZkBioSecurityChannelSettings
{
    private EventReceivingSettings _eventReceivingSettings = new EventReceivingSettings();

    public EventReceivingSettings EventReceivingSettings
    {
        get
        {
            return _eventReceivingSettings;
        }
        set
        {
            _eventReceivingSettings = value;
        }
    }
}
