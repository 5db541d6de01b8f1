/*
 * Wraps a channel's EventReceivingSettings, starting from a new empty instance so the property is
 * non-null unless a caller sets it to null.
 */
using System;
using PluginSdk;
using ProtoBuf;

namespace Torvinix.Biostar2.Settings.ChannelSettings
{
    [Serializable]
    [ProtoContract]
    public class BiostarChannelSettings
    {
        private EventReceivingSettings _eventReceivingSettings = new EventReceivingSettings();

        public EventReceivingSettings EventReceivingSettings
        {
            get { return _eventReceivingSettings; }
            set { _eventReceivingSettings = value; }
        }
    }
}
