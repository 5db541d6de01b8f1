/*
 * Descriptor the host uses to identify and start the plugin: a fixed id, a localized name, a
 * manufacturer, and Initialize. Initialize fills PluginServices and registers the plugin's event
 * types with the host.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using QueueCounter.Common;
using QueueCounter.Common.Events;
using LocalizedTexts.Plugins;

namespace QueueCounter.Integration
{
    [Guid("b2cf10dc-70e2-49a8-a88e-4dada259e575")]
    internal sealed class QueueCounterPlugin : IPluginDescriptor
    {
        /// <summary>
        /// Same value as the class Guid attribute; a new Guid is built on each read.
        /// </summary>
        public Guid Id => new Guid("b2cf10dc-70e2-49a8-a88e-4dada259e575");

        public string Name
        {
            get
            {
                return PluginStrings.PluginName();
            }
        }

        public string Manufacturer => "Brightline Systems Inc";

        public void Initialize(IPluginRegistrar host)
        {
            // Runs first so PluginServices is filled before the event types are registered.
            PluginServices.ConfigureServices(host);
            host.RegisterEventType(typeof(QueueCountEvent));
            host.RegisterEventType(typeof(VisualizationEvent));
            host.RegisterEventType(typeof(QueueCountAlertEvent));
            host.RegisterEventType(typeof(ModuleNotInstalledEvent));
            host.RegisterEventType(typeof(NnEngineNotInitializedEvent));
        }
    }
}
