/*
 * Registers the plugin with the host and keeps the logger and the settings reader in static
 * fields. Other classes in the plugin use these fields through GetLogger and GetHost. Both return
 * null until Initialize has run, and a later Initialize call replaces the values for every caller.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using Lanviza;
using Gardalor.RealTimeFrameProviding;
using Logger = PluginContracts.PluginNamedLog;
using PluginBase = PluginContracts.IPluginDescriptor;
using PluginContext = PluginContracts.IPluginRegistrar;
using PluginHost = PluginContracts.TextSettingsReader;

namespace FtpFileSync
{
    [AnalystNameKeyAttribute("Plugins.Integration.Lanviza.PluginName")]
    [Guid("FEC0DB65-D652-4045-980C-E8FC6E4E49E6")]
    public class LanvizaPlugin : PluginBase
    {
        private readonly Guid _id = new Guid("C216710D-DB75-4F42-8224-8485F7817D65");
        private readonly string _name = "Plugins.Integration.Lanviza.PluginName";
        private readonly string _manufacturer = string.Empty;

        /// <summary>
        /// Static, so every instance and every caller shares the logger and host set by the most
        /// recent Initialize.
        /// </summary>
        private static Logger _logger;
        private static PluginHost _host;

        public Guid Id => _id;
        public string Name => this._name;
        public string Manufacturer => this._manufacturer;

        public static Logger GetLogger()
        {
            return _logger;
        }

        public static void SetLogger(Logger logger)
        {
            _logger = logger;
        }

        public static PluginHost GetHost()
        {
            return _host;
        }

        private static void SetHost(PluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Order of steps: get the log named "Lanviza", register the event type, then store the
        /// settings reader.
        /// </summary>
        public void Initialize(PluginContext context)
        {
            _logger = context.GetLogFactory().GetLog("Lanviza");
            context.RegisterEventType(typeof(LanvizaRawEvent));
            SetHost(context.GetTextSettingsReader());
        }
    }
}
