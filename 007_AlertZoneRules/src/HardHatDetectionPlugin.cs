/*
 * Plugin descriptor that, when the host initializes it, first hands the host to the logger and
 * then registers the hard hat detector type as a video analyst.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;

namespace AlertZoneRules
{
    [Guid("CC375333-EA7B-4A88-BE2D-DF0BF76152DF")]
    internal sealed class HardHatDetectionPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("CC375333-EA7B-4A88-BE2D-DF0BF76152DF");
        public string Name => "HardHatDetection.Server";
        public string Manufacturer => "Example Vendor Ltd";

        public void Initialize(IPluginRegistrar host)
        {
            AppLogger.Initialize(host);
            host.RegisterVideoAnalyst(typeof(HardHatDetector));
        }
    }
}
