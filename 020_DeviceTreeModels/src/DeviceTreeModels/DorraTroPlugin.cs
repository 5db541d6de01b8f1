/*
 * Acts as the plugin entry point. When the host calls Initialize, it builds a PluginContext from
 * the registrar and creates a logger named for the plugin. It then registers the DorraTroRawEvent
 * type and stores the host services. The logger and host services live in static fields, so every
 * instance shares them, and GetLogger and GetHostServices return null until Initialize has run.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using IPlugin = PluginContracts.IPluginDescriptor;

namespace DeviceTreeModels
{
    [Guid("99bf4a44-a373-4f75-ad45-3130d9cc0c03")]
    [Description("Plugins.Integration.DorraTro.PluginName")]
    public class DorraTroPlugin : IPlugin
    {
        /// <summary>
        /// ConsoleTest also sets this field directly with a ConsoleLogger, without ever calling
        /// Initialize.
        /// </summary>
        private static IPluginLogger _logger;
        private static HostServices _hostServices;

        private readonly Guid _id = new Guid("598928eb-9694-4ac6-9a80-78e97ad861fa");

        private readonly string _name = "Plugins.Integration.DorraTro.PluginName";

        private readonly string _manufacturer = string.Empty;

        public static IPluginLogger GetLogger()
        {
            return _logger;
        }

        public static void SetLogger(IPluginLogger value)
        {
            _logger = value;
        }

        public Guid Id => _id;

        public string Name => _name;

        public string Manufacturer => _manufacturer;

        public static HostServices GetHostServices()
        {
            return _hostServices;
        }

        private static void SetHostServices(HostServices value)
        {
            _hostServices = value;
        }

        public void Initialize(IPluginRegistrar host)
        {
            var context = new PluginContext(host);
            SetLogger(context.LoggerFactory.Create("DorraTro"));

            context.RegisterEvent(typeof(DorraTro.DorraTroRawEvent));
            SetHostServices(context.HostServices);
        }
    }
}
