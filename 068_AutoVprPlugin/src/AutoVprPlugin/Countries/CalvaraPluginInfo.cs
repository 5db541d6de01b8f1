using System;
using System.Runtime.InteropServices;
using Gardalor.Config;
using Logging;
using AppHost;
using PluginContracts;
using IServerPluginModule = PluginContracts.IPluginDescriptor;
using IMasterPlugin = PluginContracts.IPluginRegistrar;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// Main initialization class of the primary server plugin
    /// </summary>
    [Guid("5E5767E8-F848-48FD-974C-C04E5CA187AA")]
    internal class CalvaraPluginInfo : IServerPluginModule
    {
        #region Communication with the primary plugin
        /// <summary>
        /// Plugin identifier value
        /// </summary>
        public Guid Id
        {
            // This must stay equal to the Guid attribute on the class.
            get { return new Guid("5E5767E8-F848-48FD-974C-C04E5CA187AA"); }
        }
        /// <summary>
        /// Name of the plugin
        /// </summary>
        public string Name
        {
            get { return "PlateRecognition.Server.Calvara"; }
        }
        /// <summary>
        /// Name of the plugin manufacturer
        /// </summary>
        public string Manufacturer
        {
            get { return "Northwind Imaging Ltd"; }
        }
        #endregion


        /// <summary>
        /// Initializing the properties of the server plugin
        /// </summary>
        /// <param name="masterPlugin">Master plugin</param>
        public void Initialize(IMasterPlugin masterPlugin)
        {
            // Switch on the logging of the primary plugin on the site server in the auto number recognition log file
            PluginContext.Logger =
                masterPlugin.GetLogManager().GetLogger("AutoVPRS");

            // Включим логгирование в плагин репликации
            PluginContext.ReplicationLogger =
                masterPlugin.GetLogManager().GetLogger("PlateDbReplication");

            // Take the hardware roots from the main plugin
            PluginContext.HardwareRoots = masterPlugin.GetHardwareRoots();

            // The module is registered before the installation check, so it is available even when
            // the SDK plugin is absent. Start then rejects it when no path is found.
            masterPlugin.RegisterModule(typeof(AutoPlateModule));

            // If the 3rdp module plugin for recognition is installed, then we need to
            // register the auto-numbers analysis module in the primary server plugin
            Guid pluginid = Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9");
            // Without the SDK plugin no license provider is registered, and the method ends here.
            if (PluginLocator.IsPluginInstalled(pluginid) == false)
                return;
            PluginLicenseInfoProvider sdkbase = new PluginLicenseInfoProvider(PluginLocator.GetPluginPath(pluginid));
            Guid ConvertToId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
            // The provider is registered under the SDK plugin's GUID, the same value as the GUID
            // attribute on AutoPlateModule.
            masterPlugin.RegisterLicenseProvider(ConvertToId, sdkbase);
        }
    }
}
