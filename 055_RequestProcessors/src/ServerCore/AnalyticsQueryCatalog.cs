using System;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>
    /// The server's catalogue of device types as the request layer reaches it (other members in other partial files).
    /// </summary>
    public partial class AnalyticsQueryCatalog
    {
        public static readonly AnalyticsQueryCatalog Instance = new AnalyticsQueryCatalog();

        /// <summary>The server's loaded plug-ins by id (045's loader adds each one it registers).</summary>
        public System.Collections.Concurrent.ConcurrentDictionary<Guid, Gardalor.PluginHosting.LoadedPlugin> PluginsInfo { get; } =
            new System.Collections.Concurrent.ConcurrentDictionary<Guid, Gardalor.PluginHosting.LoadedPlugin>();

        /// <summary>
        /// A camera service of its own for a channel (to play the camera's device archive). The device-type
        /// registry that makes camera services (040 DeviceTypeRegistry) is not reached from this layer: none is made.
        /// </summary>
        public object CreateCameraService(SecChannel chDef) =>
            throw new NotSupportedException("No camera service can be made for channel " + chDef.Name + " here: the device archive is not served");
    }
}
