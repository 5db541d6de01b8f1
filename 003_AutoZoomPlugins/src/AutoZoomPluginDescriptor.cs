/*
 * Identifies the auto-zoom plugin to the host and registers AutoZoomPlugin as its plugin type when
 * the host initializes it.
 */
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace AutoZoomPlugins
{
    [Guid("7EA8AAAF-58EE-444B-BA89-F44FE458DE1A")]
    internal class AutoZoomPluginDescriptor : IPluginDescriptor
    {
        /// <summary>
        /// Returns the same value as the class's Guid attribute.
        /// </summary>
        public System.Guid Id => new System.Guid("7EA8AAAF-58EE-444B-BA89-F44FE458DE1A");
        public string Name => Localization.PluginStrings.AutoZoomStrings.AutoZoomPluginName();
        public string Manufacturer => "ExampleVendor";

        public void Initialize(IPluginRegistrar host)
        {
            host.RegisterPlugin(typeof(AutoZoomPlugin));
        }
    }
}
