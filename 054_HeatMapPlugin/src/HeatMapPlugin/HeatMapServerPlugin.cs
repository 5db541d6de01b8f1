/*
 * Describes the heat map server plugin to the plugin host, giving a fixed identity, a name and a
 * manufacturer. On Initialize it registers HeatMapWorker as the analyst type.
 */
using HeatMaps.Logic;
using HeatMaps.Server;
using System;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace HeatMapPlugin
{
#pragma warning disable 612, 618

    /// <summary>
    /// Main class of the heat map server plugin.
    /// </summary>
    [Guid("2FEC4CBE-9308-467B-A95D-1261926ED316")]
    class HeatMapServerPlugin : PluginContracts.IPluginDescriptor
    {
        /// <summary>
        /// Returns the same GUID as the class's Guid attribute.
        /// </summary>
        public Guid Id { get { return new Guid("2FEC4CBE-9308-467B-A95D-1261926ED316"); } }
        public string Name { get { return "HeatMaps.Server"; } }
        public string Manufacturer { get { return "Contoso Video Systems"; } }

        public void Initialize(PluginContracts.IPluginRegistrar plugin)
        {           
            plugin.RegisterAnalystType(typeof(HeatMapWorker));
        }
    }
}
