/*
 * Maps any type name containing ChannelSpecificSettings to ObsoleteChannelSettings, so such data
 * is read into the old layout; other names return null.
 */
using System;
using System.Runtime.Serialization;
using HardHatDetection.Common;

namespace Plugin.Integration
{
    internal class ObsoleteSettingsBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.Contains(nameof(ChannelSpecificSettings)))
                return typeof(ObsoleteChannelSettings);

            return null;
        }
    }
}
