/*
 * Describes the plugin to the host with a fixed Id, a Name equal to the key in both
 * AnalystNameKeyAttribute attributes, and an empty Manufacturer. Initialize registers
 * BiostarEventProcessor as the plugin's event processor type.
 */
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using System;
using System.Runtime.InteropServices;

namespace EventBridge
{
    [AnalystNameKeyAttribute("Plugins.Integration.Biostar2.PluginName")]
    [Guid("1787241A-1F7E-4714-8D16-B7DE5628D4F0")]
    internal class BiostarPluginInfo : IPluginDescriptor
    {
        private readonly Guid _id = new Guid("41DC0411-0294-47D3-BE74-66446CE49968");
        private readonly string _name = "Plugins.Integration.Biostar2.PluginName";
        private readonly string _manufacturer = string.Empty;

        public Guid Id => _id;
        public string Name => _name;
        public string Manufacturer => _manufacturer;

        public void Initialize(IPluginRegistrar registry)
        {
            registry.RegisterEventProcessorType(typeof(BiostarEventProcessor));
        }
    }
}
