/*
 * Describes the plugin to the host: a fixed id, a localization key as name and an empty
 * manufacturer. Initialize creates the shared "DorraTro" logger and then registers
 * ChannelEventPlugin as the type the host creates.
 */
using Gardalor.Action_;
using Gardalor.Common;
using Gardalor.Localization;
using Gardalor.Logging;
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using AbstractPlugin = PluginContracts.IPluginDescriptor;
using IGardalorPluginInitializer = PluginContracts.IPluginRegistrar;

namespace PluginHost
{
    [Guid("E31FE35E-2454-47CB-AE22-6DBEE007E160")]
    [LocalizationKey("Plugins.Integration.DorraTro.PluginName")]
    class PluginInfo : AbstractPlugin
    {
        /// <summary>
        /// Null until Initialize runs; ChannelEventPlugin calls PluginInfo.Logger without a null
        /// check.
        /// </summary>
        static ILogger _logger;

        public PluginInfo() : base()
        {
        }

        public Guid Id
        {
            get
            {
                return _id;
            }
        }

        public string Name
        {
            get { return _Name; }
        }

        public string Manufacturer
        {
            get { return _Manufacturer; }
        }

        public void Initialize(IGardalorPluginInitializer arg)
        {
            // Set before registering the type, so a ChannelEventPlugin created afterwards already
            // has a logger to write to.
            Logger = arg.GetLogFactory().GetLogger("DorraTro");
            arg.RegisterType(typeof(ChannelEventPlugin));
        }

        /// <summary>
        /// Id returns this value, not the Guid given in the class attribute.
        /// </summary>
        readonly private Guid _id = new Guid("DBAB6D84-FD63-416B-923E-95951BBAE388");
        /// <summary>
        /// A localization key rather than display text, the same key as the LocalizationKey
        /// attribute.
        /// </summary>
        readonly private string _Name = "Plugins.Integration.DorraTro.PluginName";
        readonly private string _Manufacturer = string.Empty;

        public static ILogger Logger { get => _logger; set => _logger = value; }
    }
}
