/*
 * Plugin entry point: Initialize first stores the host context in MaskDetectionBootstrap, then
 * registers the six event types defined in MaskDetection.Common.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;

namespace MaskDetection.Plugin
{
    [Guid("6BD43794-EB8D-4531-BDA2-1660793BD025")]
    internal sealed class MaskDetectionPlugin : IPluginDescriptor
    {
        /// <summary>
        /// Equals the GUID in the class attribute; each read parses a new Guid, but the value is
        /// always the same.
        /// </summary>
        public Guid Id => new Guid("6BD43794-EB8D-4531-BDA2-1660793BD025");
        public string Name => "MaskDetection.Common";
        public string Manufacturer => "Northwind Vision, LLC";

        public void Initialize(IPluginRegistrar context)
        {
            // Runs before any registration, so the static host services are already set when event
            // types are registered.
            MaskDetectionBootstrap.ApplyPluginContext(context);

            // Registers both the visualization and the alert event; the two share one EventSource
            // id.
            context.RegisterEventType(typeof(MaskDetection.Common.MaskDetectionVisualizationEvent));
            context.RegisterEventType(typeof(MaskDetection.Common.MaskDetectionAlertEvent));

            context.RegisterEventType(typeof(MaskDetection.Common.ModuleNotInstalled));
            context.RegisterEventType(typeof(MaskDetection.Common.Events.NnEngineNotInitializedEvent));
            context.RegisterEventType(typeof(MaskDetection.Common.MaskDetectionDebugTrajEvent));
            context.RegisterEventType(typeof(MaskDetection.Common.Events.FpsEvent));
        }
    }
}
