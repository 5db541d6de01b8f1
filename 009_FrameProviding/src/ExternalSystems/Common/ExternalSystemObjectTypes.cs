/*
 * Flags enum of external object kinds that settings can monitor. Each value is a distinct power of
 * two, so values combine into a mask. Each member also carries a resource key in its Description.
 */
using System;
using System.ComponentModel;
using PluginContracts;
using FrameProviding;

namespace ExternalSystems.Common
{
    [Serializable]
    [DataContractMarker]
    [Flags]
    public enum ExternalSystemObjectTypes
    {
        [Description("Plugins.Integration.Common.Settings.ChannelSettings.DevicesTreeSectionName")]
        [Icon(IconName = "Entrance16")]
        Devices = 1,
        [Description("Plugins.Integration.Common.Settings.ChannelSettings.DoorsTreeSectionName")]
        [Icon(IconName = "Hierarchy26Px")]
        Doors = 2,
        // The sites DorraTro channels monitor.
        [Description("Plugins.Integration.Common.Settings.ChannelSettings.SitesTreeSectionName")]
        Sites = 4,
    }
}
