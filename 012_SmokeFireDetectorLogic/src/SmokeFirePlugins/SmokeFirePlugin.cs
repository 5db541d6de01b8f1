/*
 * Plugin descriptor whose Id matches both its own Guid attribute and the EventSource GUID on the
 * detector events. Initialize first stores the registrar's services in PluginContext, then
 * registers five event types with the registrar.
 */
using System;
using PluginContracts;

namespace SmokeFirePlugins
{
    [System.Runtime.InteropServices.Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220")]
    class SmokeFirePlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("F41B3543-2738-4D8B-9FCE-E2399A7E9220");

        public string Name => "SmokeFireDetector.Common";

        public string Manufacturer => "Example Vision Systems";

        public void Initialize(IPluginRegistrar context)
        {
            // Must come first, so that anything reading PluginContext during registration finds it
            // filled.
            PluginContext.InitializeContext(context);

            // The event types the detector raises.
            context.RegisterEventType(typeof(SmokeFireDetectorLogic.SmokeAlarmEvent));
            context.RegisterEventType(typeof(SmokeFireDetectorLogic.SmokeFireVisualisationEvent));
            context.RegisterEventType(typeof(SmokeFireDetectorLogic.FireAlarmEvent));
            context.RegisterEventType(typeof(SmokeFireDetectorLogic.FireDebugEvent));
            context.RegisterEventType(typeof(SmokeFireDetectorLogic.ModuleNotInstalledEvent));
        }
    }
}
