using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ServerCore
{
    public partial class AnalyticsQueryCatalog
    {
        /// <summary>The camera models of each device type, by device type id then model id (published with the driver plug-ins' device types).</summary>
        public ConcurrentDictionary<Guid, Dictionary<Guid, Gardalor.Config.CameraModelDescriptor>> Models { get; } =
            new ConcurrentDictionary<Guid, Dictionary<Guid, Gardalor.Config.CameraModelDescriptor>>();
    }
}

namespace Gardalor.Config
{
    /// <summary>A camera model of a device type: its maker and what it can do.</summary>
    public class CameraModelDescriptor
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public CameraModelCapabilities Capabilities { get; set; } = new CameraModelCapabilities();
    }

    public class CameraModelCapabilities
    {
        public CameraFeatures Features { get; set; }
    }

    /// <summary>What a camera model detects itself.</summary>
    [Flags]
    public enum CameraFeatures
    {
        None = 0,
        HumanDetection = 1
    }
}
