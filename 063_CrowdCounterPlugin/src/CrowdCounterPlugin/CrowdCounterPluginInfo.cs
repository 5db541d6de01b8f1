/*
 * Describes the plugin to the host, reporting the same Id as its Guid attribute and a localized
 * name. Initialize configures the shared bootstrap first and then registers the three crowd count
 * event types, so the host, settings and logger are already set when registration happens.
 */
namespace CrowdCounterPlugin
{
    using System;
    using System.Runtime.InteropServices;
    using CrowdCounter.Common;
    using PluginContracts;
    using static CrowdCounterPlugin.CrowdCounterStrings;

    [Guid("7abf184f-6ec2-44b5-9b16-f227169381b3")]
    internal class CrowdCounterPluginInfo : IPluginDescriptor
    {
        public Guid Id { get { return new Guid("7abf184f-6ec2-44b5-9b16-f227169381b3"); } }
        public string Name { get { return PluginName(); } }
        public string Manufacturer { get { return "Northwind Vision"; } }

        public void Initialize(IPluginRegistrar registrar)
        {
            CrowdCounterBootstrap.Configure(registrar);
            registrar.RegisterEvent(typeof(CrowdCountEvent));
            registrar.RegisterEvent(typeof(CrowdCountAlertEvent));
            registrar.RegisterEvent(typeof(CrowdCountVisEvent));
        }
    }
}
