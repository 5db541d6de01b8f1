/*
 * Names one door or device by display name and Id for the monitoring lists in
 * EventReceivingSettings; the debugger shows it as the name followed by the Id.
 */
using System;
using System.Diagnostics;
using PluginSdk;
using ProtoBuf;

namespace Torvinix.Biostar2.Settings.ChannelSettings
{
    [Serializable]
    [DebuggerDisplay("{Name} {Id}")]
    [ProtoContract]
    public class BiostarMonitoringObject
    {
        private string _name;
        private string _id;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
