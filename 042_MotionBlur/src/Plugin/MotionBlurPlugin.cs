/*
 * Describes the plugin to the host with a fixed identity, and on initialization passes the
 * registrar to PluginHost so the shared localization context gets created.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;

namespace MotionBlur.Plugin
{
    [Guid("D1DF4D7D-05D4-4895-8327-C095B9ACF7FB")]
    internal sealed class MotionBlurPlugin : IPluginDescriptor
    {
        #region Public Properties Imp1

        /// <summary>
        /// Keep this value equal to the Guid attribute on the class; change both together.
        /// </summary>
        public Guid Id => new Guid("D1DF4D7D-05D4-4895-8327-C095B9ACF7FB");

        public string Name => "MotionBlur.Common";

        public string Manufacturer => "Northwind Systems Ltd";

        #endregion

        #region Event Handlers  Imp1

        public void Initialize(IPluginRegistrar environment) { PluginHost.Register(environment); }

        #endregion
    }
}
