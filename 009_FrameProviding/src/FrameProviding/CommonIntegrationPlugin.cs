/*
 * Plugin descriptor whose Initialize takes a named log and a text settings reader from the host
 * context and stores them in static fields. Static helpers such as ObjectResolver can then reach
 * them without an instance. Both getters return null until Initialize has run, and any later
 * Initialize call overwrites both fields for the whole process.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using IntegrationPluginBase = PluginContracts.IPluginDescriptor;
using IPluginContext = PluginContracts.IPluginRegistrar;
using IExternalSystem = PluginContracts.PluginNamedLog;
using IObjectStore = PluginContracts.TextSettingsReader;

namespace FrameProviding
{
    [Guid("66E9A633-A100-4C66-A13E-BECE2FF9A23D")]
    internal class CommonIntegrationPlugin : IntegrationPluginBase
    {
        private static IExternalSystem _externalSystem;
        private static IObjectStore _objectStore;

        public static IExternalSystem GetExternalSystem()
        {
            return _externalSystem;

        }

        public static void SetExternalSystem(IExternalSystem externalSystem)
        {
            _externalSystem = externalSystem;

        }

        public static IObjectStore GetObjectStore()
        {
            return _objectStore;
        }

        private static void SetObjectStore(IObjectStore objectStore)
        {
            _objectStore = objectStore;
        }

        /// <summary>
        /// Id is a fixed identifier that differs from the value in the class's Guid attribute. Each
        /// access builds the same value.
        /// </summary>
        public Guid Id => new Guid("A17B445A-7473-4DD0-BAB1-E007553F60A4");

        public string Name => "ExternalSystems.Common";

        public string Manufacturer => string.Empty;

        public void Initialize(IPluginContext context)
        {
            SetExternalSystem(context.GetLogFactory().GetLog("ExternalSystems.Common"));
            SetObjectStore(context.GetTextSettingsReader());
        }
    }
}
