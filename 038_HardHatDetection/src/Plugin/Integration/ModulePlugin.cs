/*
 * Plugin descriptor whose Initialize first has SafetyGearRegistrar cache the host environment,
 * software path and localization service, then registers four event types with the host. The Id
 * property returns the same value as the class's Guid attribute.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using HardHatDetection.Common.Events;
using System.Runtime.InteropServices;

namespace Plugin.Integration
{
    // Do not change GUID
    [Guid("C06A8906-7E9B-446B-B0DC-2D9FF537919C")]
    internal sealed class ModulePlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("C06A8906-7E9B-446B-B0DC-2D9FF537919C");
        public string Name => "HardHatDetection.Common";
        public string Manufacturer => "Example Vision, LLC";

        public void Initialize(IPluginRegistrar application)
        {
            SafetyGearRegistrar.Register(application);

            application.RegisterEventType(typeof(TrajectoryStateVisualizationEvent));
            application.RegisterEventType(typeof(HardHatDetectionAlertEvent));
            application.RegisterEventType(typeof(ModuleNotInstalledEvent));
            application.RegisterEventType(typeof(NnEngineNotInitializedEvent));
        }
    }
}
