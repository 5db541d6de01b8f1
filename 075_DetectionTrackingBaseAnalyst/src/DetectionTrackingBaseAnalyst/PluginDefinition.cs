/*
 * Describes the plugin to its host. Initialize sets up the shared loggers and app info before
 * registering the analyst type, so they are in place before registration. The Id matches the Guid
 * attribute.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor;
using PluginContracts;

namespace DetectionTrackingBaseAnalyst
{
    [Guid("C543A6BC-CCA8-449A-8652-3C9D32DB7459")]
    sealed class PluginDefinition : IPluginDescriptor
    {
        public Guid Id => new Guid("C543A6BC-CCA8-449A-8652-3C9D32DB7459");
        public string Name => "DetectionTrackingBaseAnalyst";

        public string Manufacturer => "Contoso Vision Inc.";
        public void Initialize(IPluginRegistrar host)
        {
            DetectionTrackingBaseAnalystCommon.Initialize(host);

            host.RegisterAnalyst(typeof(DetectionAndTrackingAnalyst));
        }
    }
}
